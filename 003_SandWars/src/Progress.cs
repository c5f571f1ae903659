/*
 * Holds level dimensions and, for each mission, two static player start positions: both sit 8
 * units above the heightmap at the mission start point, and the second is 10 units lower in y.
 */
using System;
using Vault;

namespace SandWars
{
    public class LevelInfo
    {
        public int Width;
        public int Height;

        public LevelInfo()
        {
        }
    }

    public class Progress
    {
        /// <summary>
        /// Static, so each new Progress overwrites the starts for every reader.
        /// </summary>
        public static Vector3[] StartPosition = new Vector3[2];
        public static Vector3[] mDeathPosition = new Vector3[2] { new Vector3(), new Vector3() } ;

        public Progress(MissionTester.Mission mission)
        {
            float heightValue = Arena.Heightmap[mission.mPlayerData.StartPosition.x, mission.mPlayerData.StartPosition.y];
            StartPosition[0] = new Vector3(mission.mPlayerData.StartPosition.x, mission.mPlayerData.StartPosition.y, heightValue + 8);
            StartPosition[1] = new Vector3(mission.mPlayerData.StartPosition.x, mission.mPlayerData.StartPosition.y - 10f, heightValue + 8);
        }
    }
}
