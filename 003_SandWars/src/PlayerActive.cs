/*
 * Keeps up to two signed-in gamers in fixed slots, each with an array of trophy counts. The counts
 * are saved and loaded as a plain run of 32-bit integers through Arena.Storage. A static sign-out
 * event raises the SignedOut flag when a tracked gamer leaves. Reset empties both slots and clears
 * the flag and the player count.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

namespace SandWars
{
    public class PlayerActive
    {
        public class PlayerContainer
        {
            private SignedInGamer gamer;

            /// <summary>
            /// One integer per TrophyCollection entry, with the Count member as the size.
            /// </summary>
            public int[] acquiredTrophies = new int[(int)(TrophyCollection.Count)];

            public PlayerContainer(SignedInGamer gamer)
            {
                this.gamer = gamer;
            }

            public PlayerIndex Index { get { return gamer.PlayerIndex; } }
            public string Name { get { return gamer.Gamertag; } }
            public SignedInGamer Gamer { get { return gamer; } }

            /// <summary>
            /// BinaryWriter stores each count as 4 little-endian bytes, so N entries make a 4N-byte
            /// file. The ASCII encoding has no effect here because no strings are written.
            /// </summary>
            public void SaveTrophies(string fileName)
            {
                MemoryStream s = new MemoryStream();
                using (BinaryWriter writer = new BinaryWriter(s, new System.Text.ASCIIEncoding()))
                {
                    for (int i = 0; i < (int)(TrophyCollection.Count); i++)
                    {
                        writer.Write(acquiredTrophies[i]);
                    }
                    writer.Flush();
                    Arena.Storage.Write(fileName, s.ToArray());
                }

            }
            /// <summary>
            /// Missing or empty data zeroes every count and returns false. Otherwise it reads Count
            /// integers in order, and data shorter than 4 bytes per entry makes ReadInt32 throw
            /// EndOfStreamException.
            /// </summary>
            public bool LoadTrophies(string fileName)
            {
                byte[] data = Arena.Storage.Read(fileName);

                if (data == null || data.Length == 0)
                {
                    for (int i = 0; i < (int)(TrophyCollection.Count); i++)
                    {
                        acquiredTrophies[i] = 0;
                    }
                    return false;
                }

                using (BinaryReader reader = new BinaryReader(new MemoryStream(data), new System.Text.ASCIIEncoding()))
                {
                    for (int i = 0; i < (int)(TrophyCollection.Count); i++)
                    {
                        acquiredTrophies[i] = reader.ReadInt32();
                    }
                }

                return true;
            }
        }

        public PlayerActive()
        {
            Reset();
            SignedInGamer.SignedOut += new System.EventHandler<SignedOutEventArgs>(OnSignOut);
        }

        /// <summary>
        /// Sets SignedOut if the departing gamer matches a tracked slot. The flag stays set until
        /// Reset.
        /// </summary>
        void OnSignOut(object sender, SignedOutEventArgs args)
        {
            for (int i = 0; i < NumPlayers; i++)
            {
                if (Container[i] != null && args.Gamer == Container[i].Gamer)
                {
                    SignedOut = true;
                }
            }
        }

        /// <summary>
        /// The slot is filled even for a null gamer, which sets the count to 0. A non-null gamer
        /// raises the count to at least 1 and keeps 2 if a second player is already present.
        /// </summary>
        public void SetPlayerOne(SignedInGamer gamer)
        {
            Container[0] = new PlayerContainer(gamer);
            if (gamer == null)
            {
                NumPlayers = 0;
            }
            else
            {
                NumPlayers = System.Math.Max(NumPlayers, 1);
            }
        }
        /// <summary>
        /// A null gamer caps the count at 1, so 2 becomes 1 and 0 stays 0. A non-null gamer sets 2
        /// even when slot one is empty.
        /// </summary>
        public void SetPlayerTwo(SignedInGamer gamer)
        {
            Container[1] = new PlayerContainer(gamer);
            if (gamer == null)
            {
                NumPlayers = System.Math.Min(1, NumPlayers);
            }
            else
            {
                NumPlayers = 2;
            }
        }

        /// <summary>
        /// The active player is whoever sits in slot one.
        /// </summary>
        public PlayerIndex ActivePlayer()
        {
            return Container[0].Index;
        }

        public PlayerIndex Index(int index)
        {
            return Container[index].Index;
        }

        public PlayerContainer[] Container { get; private set; }
        public int NumPlayers { get; private set; }
        public bool SignedOut { get; private set; }

        /// <summary>
        /// The new array starts with both slots null.
        /// </summary>
        public void Reset()
        {
            Container = new PlayerContainer[2];
            SignedOut = false;
            NumPlayers = 0;
        }
    }
}
