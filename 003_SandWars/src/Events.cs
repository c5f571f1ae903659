/*
 * Copies a mission's events into a private list at construction; AllEvents returns that list
 * itself, not a copy.
 */
using System.Collections.Generic;
using Vault;
using MissionTester;

namespace SandWars
{
	public class Events
	{
		List<EventData.Event> mEvents = new List<EventData.Event>();

		public Events(Mission mission)
		{
			mEvents.Clear();
			foreach (EventData.Event e in mission.mEventData.Events) {
				mEvents.Add(e);
			}
		}

		public List<EventData.Event> AllEvents()
		{
			return mEvents;
		}
	}
}
