using System.Collections.Generic;

namespace DalbeNo.Graphics
{
	public class Take
	{
		public long start;
		public long end;
		public List<Track> tracks = new List<Track>();

		public void Update(long time, List<Vault.Scene.Node> nodes)
		{
			// Tracks update in list order, all with the same time and nodes.
			for (int i = 0; i < tracks.Count; ++i)
				tracks[i].Update(time, nodes);
		}
	}
}
