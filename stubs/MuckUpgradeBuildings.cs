// Stand-in for the MuckUpgradeBuildings mod: the base class of the buildings that it upgrades, repairs and picks up.
using UnityEngine;

namespace MuckUpgradeBuildings
{
    public abstract class Upgradable : MonoBehaviour
    {
        public abstract void upgrade();
        public abstract void repair();
        public abstract void destroy();
        public abstract bool isUpgradable();
        public abstract bool isRepairable();
        public abstract int getRepairItemID();
        public abstract int getRepairCost();
        public abstract int getUpgradeItemID();
        public abstract int getUpgradeCost();
        public abstract string getNextLevelName();
        public abstract string getUpgradeItem();
        public abstract string getRepairItem();
        public abstract Hitable getHitable();
    }
}
