/*
 * Groups every kind of mission content: specifics, player start, enemies, events, items, decals
 * and particles. Each group starts empty so MissionReader can fill it in place.
 */
using Vault;

namespace MissionTester
{
    public class MissionBase
    {
        public MissionSpecifics mMissionSpec = new MissionSpecifics();

        public PlayerData       mPlayerData  = new PlayerData();
        
        public EnemyData mEnemyData = new EnemyData();

        public EventData mEventData = new EventData();

        public ItemData mItemData = new ItemData();
        
        public DecalData mDecalData = new DecalData();
        public ParticleData mParticleData = new ParticleData();
    }
}
