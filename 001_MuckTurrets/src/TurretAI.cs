/*
 * A placed turret that each frame drops targets beyond Distance, then aims its Head at a boss
 * target first or else a normal target and fires through a coroutine that spends one Ammo and
 * blocks the next shot for timeToShoot seconds. With no target it scans all HitableMob objects for
 * an aggressive or boss-spawning mob in range. Health lives in a HitableTree added in Awake, and
 * the turret is destroyed once hp reaches zero. As an Upgradable it supplies the repair, upgrade
 * and dismantle hooks, stepping through TurretUpgrades and raising damage, range, max hp and fire
 * rate each time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SuperMuckApi;
using TMPro;
using MuckUpgradeBuildings;

namespace MuckTurrets
{
    public class TurretAI: Upgradable
    {
        public GameObject Head;
        public float Distance = 20f;
        public int Damage = 5;
        public float timeToShoot = 0.5f;
        /// <summary>
        /// Cleared by a shot coroutine and set again after timeToShoot seconds, so Update starts at
        /// most one shot per interval.
        /// </summary>
        private bool canShoot = true;

        /// <summary>
        /// Rounds loaded; each shot subtracts one, and shooting only starts while it is above zero.
        /// </summary>
        public int Ammo = 0;

        /// <summary>
        /// bossTarget takes priority over target in Update; either is cleared once it moves beyond
        /// Distance.
        /// </summary>
        public HitableMob target, bossTarget;
        public HitableTree hitable;
        /// <summary>
        /// A new turret starts at Iron, the first enum value.
        /// </summary>
        public TurretUpgrades upgradeLevel;

        private TextMeshProUGUI AmmoText;
        public void Awake()
        {
            Head = transform.Find("Head").gameObject;
            AmmoText = transform.Find("Text/AmmoText").GetComponent<TextMeshProUGUI>();
             
            // Health comes from a HitableTree added at runtime, starting at 100 of 100; upgrades
            // raise maxHp and repair refills hp.
            hitable = gameObject.AddComponent<HitableTree>();
            hitable.maxHp = 100;
            hitable.hp = 100;
        }

        IEnumerator Shoot()
        {
            // Ammo is spent before the hit, even when neither target is still set.
            Ammo--;
            if (bossTarget != null)
            {
                bossTarget.Hit(Damage, 0, 0, target.transform.position, 2);
            }
            else if (target != null)
                target.Hit(Damage, 0, 0, target.transform.position, 2);

            canShoot = false;
            // Blocking shots for timeToShoot seconds sets the fire rate: at 0.5 that is two shots
            // per second, 10 damage per second at the base Damage of 5.
            yield return new WaitForSeconds(timeToShoot);
            canShoot = true;
        }

        /// <summary>
        /// Same as Shoot, but the hit is placed at the boss's own position.
        /// </summary>
        IEnumerator ShootBoss()
        {
            Ammo--;
            if (bossTarget != null)
            {
                bossTarget.Hit(Damage, 0, 0, bossTarget.transform.position, 2);
            }
            canShoot = false;
            yield return new WaitForSeconds(timeToShoot);
            canShoot = true;
        }

        public void Update()
        {
            // Unity destroys the object at the end of the frame, so the rest of this Update still
            // runs.
            if(hitable.hp <= 0)
            {
                Destroy(gameObject);
            }
            // Out-of-range targets are dropped first so the branches below only act on targets
            // still in reach.
            if (bossTarget != null && Vector3.Distance(bossTarget.transform.position, transform.position) > Distance)
                bossTarget = null;
            if (target != null && Vector3.Distance(target.transform.position, transform.position) > Distance)
                target = null;
            // With no ammo the head stops turning but the target is kept until it leaves range.
            if (bossTarget != null)
            {
                if (Ammo > 0)
                {
                    Head.transform.LookAt(bossTarget.transform.position);
                    if (canShoot)
                    {
                        // Starting by name requires this string to match the coroutine method
                        // exactly.
                        StartCoroutine("ShootBoss");
                    }
                }
            }
            else if (target != null)
            {
                if (Ammo > 0)
                {
                    Head.transform.LookAt(target.transform.position);
                    if (canShoot)
                    {
                        StartCoroutine("Shoot");
                    }
                }
            }
            else
            {
                // Takes the first aggressive or boss-spawning mob within range in scene order; a
                // boss goes to bossTarget, any other to target, and the loop stops there, so the
                // first shot comes on the next frame.
                HitableMob[] mobs = FindObjectsOfType<HitableMob>();
                foreach (HitableMob m in mobs)
                {
                    float dist = Vector3.Distance(m.transform.position, transform.position);
                    if (m.mob.mobType.behaviour == MobType.MobBehaviour.Aggressive || m.mob.mobType.behaviour == MobType.MobBehaviour.BossSpawnsAdds)
                    {
                        if (dist <= Distance)
                        {
                            if (m.mob.mobType.boss)
                            {
                                bossTarget = m;
                                break;
                            }
                            target = m;
                            break;
                        }
                    }
                }
            }
            // Shows No Ammo at zero, otherwise the count, and turns the label toward the local
            // player.
            AmmoText.text = Ammo == 0 ? "No Ammo" : Ammo.ToString();
            AmmoText.transform.LookAt(PlayerStatus.Instance.transform.position);
        }

        /// <summary>
        /// The switch uses the current level to pick the next tier's look, so an Iron turret gets
        /// GoldMat; then the level advances. After all five upgrades Damage is 55, Distance 70,
        /// maxHp 200 and timeToShoot 0.25 s; at Chunkium nothing changes.
        /// </summary>
        public override void upgrade()
        {
            switch (upgradeLevel)
            {
                case TurretUpgrades.Iron:
                    Head.GetComponent<MeshRenderer>().material = ModLoader.assetBundle.LoadAsset<Material>("GoldMat");
                    transform.Find("Base/Cube (1)").GetComponent<MeshRenderer>().material = ModLoader.assetBundle.LoadAsset<Material>("GoldMat");
                    break;
                case TurretUpgrades.Gold:
                    Head.GetComponent<MeshRenderer>().material = ModLoader.assetBundle.LoadAsset<Material>("MithrilMat");
                    transform.Find("Base/Cube (1)").GetComponent<MeshRenderer>().material = ModLoader.assetBundle.LoadAsset<Material>("MithrilMat");
                    break;
                case TurretUpgrades.Mithril:
                    Head.GetComponent<MeshRenderer>().material = ModLoader.assetBundle.LoadAsset<Material>("AdamantiteMat");
                    transform.Find("Base/Cube (1)").GetComponent<MeshRenderer>().material = ModLoader.assetBundle.LoadAsset<Material>("AdamantiteMat");
                    break;
                case TurretUpgrades.Adamantite:
                    Head.GetComponent<MeshRenderer>().material = ModLoader.assetBundle.LoadAsset<Material>("ObamiumMat");
                    transform.Find("Base/Cube (1)").GetComponent<MeshRenderer>().material = ModLoader.assetBundle.LoadAsset<Material>("ObamiumMat");
                    break;
                case TurretUpgrades.Obamium:
                    Head.GetComponent<MeshRenderer>().material = ModLoader.assetBundle.LoadAsset<Material>("ChunkiumMat");
                    transform.Find("Base/Cube (1)").GetComponent<MeshRenderer>().material = ModLoader.assetBundle.LoadAsset<Material>("ChunkiumMat");
                    break;
            }
            if (upgradeLevel != TurretUpgrades.Chunkium)
            {
                upgradeLevel++;
                Damage += 10;
                Distance += 10;
                // Only maxHp grows here; current hp stays as it was until repaired.
                hitable.maxHp += 20;
                timeToShoot -= 0.05f;
            }
        }
        public override void repair()
        {
            // Adds 20 hp capped at maxHp, so 90 of 100 becomes 100.
            hitable.hp = Mathf.Min(hitable.hp + 20, hitable.maxHp);
        }
        public override void destroy()
        {
            // Dismantling gives back one Turret item plus any loaded rounds as Turret Ammo before
            // the object is removed; bars spent on upgrades are not returned.
            InventoryItem turret = new InventoryItem();
            InventoryItem ammo = new InventoryItem();
            turret.Copy(ItemManager.Instance.GetItemByName("Turret"), 1);
            InventoryUI.Instance.AddItemToInventory(turret);
            if (Ammo > 0)
            {
                ammo.Copy(ItemManager.Instance.GetItemByName("Turret Ammo"), Ammo);
                InventoryUI.Instance.AddItemToInventory(ammo);
            }
            Destroy(gameObject);
        }
        public override bool isUpgradable()
        {
            // Chunkium is the last tier, matching the guard in upgrade().
            if (upgradeLevel == TurretUpgrades.Chunkium)
            {
                return false;
            }
            return true;
        }
        public override bool isRepairable()
        {
            // Repair is offered only while hp is below maxHp.
            if (hitable.hp < hitable.maxHp)
            {
                return true;
            }
            return false;
        }
        public override int getRepairItemID()
        {
            // Each tier maps to a fixed item ID; a value outside the switch returns 69.
            switch (upgradeLevel)
            {
                case TurretUpgrades.Iron:
                    return 69;
                case TurretUpgrades.Gold:
                    return 68;
                case TurretUpgrades.Mithril:
                    return 70;
                case TurretUpgrades.Adamantite:
                    return 66;
                case TurretUpgrades.Obamium:
                    return 71;
                case TurretUpgrades.Chunkium:
                    return 67;
            }
            return 69;
        }
        public override int getRepairCost()
        {
            // Repairs cost 2 items and upgrades 5 at every tier.
            return 2;
        }
        public override int getUpgradeItemID()
        {
            // Chunkium has no case because it cannot be upgraded, so it falls through to the
            // default 69.
            switch (upgradeLevel)
            {
                case TurretUpgrades.Iron:
                    return 68;
                case TurretUpgrades.Gold:
                    return 70;
                case TurretUpgrades.Mithril:
                    return 66;
                case TurretUpgrades.Adamantite:
                    return 71;
                case TurretUpgrades.Obamium:
                    return 67;
            }
            return 69;
        }
        public override int getUpgradeCost()
        {
            return 5;
        }
        public override string getNextLevelName()
        {
            // Names the bar of the tier after the current one; Chunkium has no next tier and falls
            // back to Gold bar.
            switch (upgradeLevel)
            {
                case TurretUpgrades.Iron:
                    return "Gold bar";
                case TurretUpgrades.Gold:
                    return "Mithril bar";
                case TurretUpgrades.Mithril:
                    return "Adamantite bar";
                case TurretUpgrades.Adamantite:
                    return "Obamium bar";
                case TurretUpgrades.Obamium:
                    return "Chunkium bar";
            }
            return "Gold bar";

        }
        public override string getUpgradeItem()
        {
            // Returns the same names as getNextLevelName, so an upgrade is paid with the next
            // tier's bar.
            switch (upgradeLevel)
            {
                case TurretUpgrades.Iron:
                    return "Gold bar";
                case TurretUpgrades.Gold:
                    return "Mithril bar";
                case TurretUpgrades.Mithril:
                    return "Adamantite bar";
                case TurretUpgrades.Adamantite:
                    return "Obamium bar";
                case TurretUpgrades.Obamium:
                    return "Chunkium bar";
            }
            return "Gold bar";
        }
        public override string getRepairItem()
        {
            // Repairs use the current tier's bar, so a Gold turret repairs with Gold bar.
            switch (upgradeLevel)
            {
                case TurretUpgrades.Iron:
                    return "Iron bar";
                case TurretUpgrades.Gold:
                    return "Gold bar";
                case TurretUpgrades.Mithril:
                    return "Mithril bar";
                case TurretUpgrades.Adamantite:
                    return "Adamantite bar";
                case TurretUpgrades.Obamium:
                    return "Obamium bar";
                case TurretUpgrades.Chunkium:
                    return "Chunkium bar";
            }
            return "Iron bar";
        }
        public override Hitable getHitable()
        {
            return hitable;
        }

    }
    /// <summary>
    /// upgrade() advances with ++, so each value must directly follow the one it upgrades from.
    /// </summary>
    public enum TurretUpgrades
    {
        Iron,
        Gold,
        Mithril,
        Adamantite,
        Obamium,
        Chunkium
    }
}
