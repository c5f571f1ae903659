/*
 * Bundles enemy, event, item and player data with a MissionData, each created empty when an
 * instance is constructed.
 */
using Vault;

namespace MissionTester
{
    public class Specifications2D
    {
        public EnemyData mEnemyData = new EnemyData();
        public EventData mEventData = new EventData();
        public ItemData mItemData = new ItemData();
        public PlayerData mPlayerData = new PlayerData();
        public MissionData mMissionData = new MissionData();
    }
}
