/*
 * Holds the same five data groups as MissionBase, minus decals and particles, each created empty.
 */
using Vault;

namespace MissionTester
{
    public class MissionBase2D
    {
        public MissionSpecifics mMissionSpec = new MissionSpecifics();
        public PlayerData mPlayerData = new PlayerData();
        public EnemyData mEnemyData = new EnemyData();
        public EventData mEventData = new EventData();
        public ItemData mItemData = new ItemData();
    }
}
