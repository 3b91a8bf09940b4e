// Stand-in for the game's own classes, in the global namespace as the game has them: the members the
// plug-ins use, and Game, the game's part once the plug-ins are loaded: its managers, a player and a small world.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

/// <summary>
/// Sets up the game's managers as singletons. Game.Start adds each manager to a GameObject of its
/// own, and that manager's Awake sets its static Instance; the rock and chest added at the end of
/// Start depend on that order. ItemManager fills allItems with seven named items at ids 66 to 72,
/// which GetItemByName finds by exact name. Mob ids come from a counter that starts at 0 and are
/// the keys of MobManager.mobs; HitableMob.Hit removes the mob under that key once hp falls to 0 or
/// below. InventoryUI has 20 cells, and an added item joins a cell that already holds the same id
/// or else takes the first empty one.
/// </summary>
public enum ItemType { Item }
public enum ProcessType { MakePlus }
public enum ItemTag { None }
public enum ItemRarity { Common }

public class InventoryItem : ScriptableObject
{
    public int id, tier, amount, max, resourceDamage, attackDamage, craftAmount, armor;
    public string description;
    public bool important, stackable, craftable, unlockWithFirstRequirementOnly, buildable, grid, processable, swingFx;
    public float scale, attackSpeed, attackRange, sharpness, processTime, heal, hunger, stamina;
    public Vector3 rotationOffset, positionOffset, buildRotation;
    public ItemType type;
    public ProcessType processType;
    public ItemTag tag;
    public ItemRarity rarity;
    public MobType.Weakness[] attackTypes;
    public CraftRequirement[] requirements;
    public InventoryItem stationRequirement;
    public Sprite sprite;
    public GameObject prefab;
    public Material material;

    public void Copy(InventoryItem item, int amount)
    {
        foreach (FieldInfo field in typeof(InventoryItem).GetFields())
            field.SetValue(this, field.GetValue(item));
        name = item.name;
        this.amount = amount;
    }

    public class CraftRequirement { public InventoryItem item; public int amount; }
}

public class MobType : ScriptableObject
{
    public MobBehaviour behaviour;
    public bool boss;

    public enum MobBehaviour { Neutral, Aggressive, BossSpawnsAdds }
    public enum Weakness { }
}

public class Mob : MonoBehaviour { public MobType mobType; public int id; }
public class Hitable : MonoBehaviour { public int hp, maxHp; }
public class HitableTree : Hitable { }

public class HitableMob : Hitable
{
    public Mob mob;

    public void Hit(int damage, float sharpness, int hitEffect, Vector3 pos, int hitWeaponType)
    {
        hp -= damage;
        if (hp <= 0)
        {
            MobManager.Instance.mobs.Remove(mob.id);
            Destroy(gameObject);
        }
    }
}

public class ItemManager : MonoBehaviour
{
    public static ItemManager Instance;
    public Dictionary<int, InventoryItem> allItems = new Dictionary<int, InventoryItem>();

    private void Awake()
    {
        Instance = this;
        InitAllItems();
    }

    // The game's own items that the plug-ins name; the bars at the ids that TurretAI gives them.
    public void InitAllItems()
    {
        string[] names = { "Adamantite bar", "Chunkium bar", "Gold bar", "Iron bar", "Mithril bar", "Obamium bar", "Rock" };
        for (int i = 0; i < names.Length; i++)
        {
            InventoryItem item = ScriptableObject.CreateInstance<InventoryItem>();
            item.name = names[i];
            item.id = 66 + i;
            allItems.Add(item.id, item);
        }
    }

    public InventoryItem GetItemByName(string name) => allItems.Values.FirstOrDefault(item => item.name == name);
}

public class InventoryCell { public InventoryItem currentItem; public void RemoveItem() => currentItem = null; }

public class InventoryUI : MonoBehaviour
{
    public static InventoryUI Instance;
    public InventoryCell[] allCells;

    private void Awake()
    {
        Instance = this;
        allCells = Enumerable.Range(0, 20).Select(i => new InventoryCell()).ToArray();
    }

    public void AddItemToInventory(InventoryItem item)
    {
        InventoryCell stack = allCells.FirstOrDefault(cell => cell.currentItem != null && cell.currentItem.id == item.id);
        if (stack != null)
            stack.currentItem.amount += item.amount;
        else
            allCells.First(cell => cell.currentItem == null).currentItem = item;
    }
}

public class Hotbar : MonoBehaviour
{
    public static Hotbar Instance;
    public InventoryItem currentItem;

    private void Awake() => Instance = this;

    public void UpdateHotbar()
    {
        if (!InventoryUI.Instance.allCells.Any(cell => cell.currentItem == currentItem))
            currentItem = null;
    }
}

public class PlayerStatus : MonoBehaviour
{
    public static PlayerStatus Instance;

    private void Awake()
    {
        Instance = this;
        Camera.main = gameObject.AddComponent<Camera>();
    }

    private void Update() { }
}

public class Player { public string username; }
public class Client { public Player player; }
public class Server { public static Dictionary<int, Client> clients = new Dictionary<int, Client>(); }

public class ChatBox : MonoBehaviour
{
    public static ChatBox Instance;
    public string[] commands = { "seed", "ping", "kick" };
    public bool typing;

    private void Awake() => Instance = this;

    public void ChatCommand(string message)
    {
        foreach (KeyValuePair<int, Client> client in Server.clients.ToList())
        {
            if (message == "/kick " + client.Value.player.username)
                Server.clients.Remove(client.Key);
        }
    }
}

public class Commands : MonoBehaviour
{
    public TextMeshProUGUI suggestText;
    public TMP_InputField inputField;
    private string suggestedText = "";

    private void Awake()
    {
        suggestText = gameObject.AddComponent<TextMeshProUGUI>();
        inputField = gameObject.AddComponent<TMP_InputField>();
    }

    private void Update()
    {
        PredictCommands();
        suggestText.text = suggestedText;
    }

    private void PredictCommands() { }
}

public class CraftingUI : MonoBehaviour
{
    public Tab[] tabs;

    private void Awake() => tabs = new[] { new Tab { items = new InventoryItem[0] } };

    public class Tab { public InventoryItem[] items; }
}

public class UiEvents : MonoBehaviour
{
    public static UiEvents Instance;
    public readonly HashSet<int> unlocked = new HashSet<int>();

    private void Awake() => Instance = this;

    public void CheckProcessedItem(int id) => unlocked.Add(id);
}

public class Chest : MonoBehaviour { }

public class MobManager : MonoBehaviour
{
    public static MobManager Instance;
    public Dictionary<int, Mob> mobs = new Dictionary<int, Mob>();
    private void Awake() => Instance = this;
}

public class ChestManager : MonoBehaviour
{
    public static ChestManager Instance;
    public Dictionary<int, Chest> chests = new Dictionary<int, Chest>();
    private void Awake() => Instance = this;
}

public class ResourceManager : MonoBehaviour
{
    public static ResourceManager Instance;
    public Dictionary<int, GameObject> list = new Dictionary<int, GameObject>();
    private void Awake() => Instance = this;
}

public static class Game
{
    private static int mobs;

    public static void Start()
    {
        foreach (System.Type manager in new[] { typeof(ItemManager), typeof(InventoryUI), typeof(Hotbar), typeof(PlayerStatus), typeof(ChatBox),
            typeof(Commands), typeof(UiEvents), typeof(MobManager), typeof(ChestManager), typeof(ResourceManager) })
            new GameObject(manager.Name).AddComponent(manager);
        foreach (string station in new[] { "Handcrafting", "WorkbenchNew", "AnvilNew", "building" })
            new GameObject(station).AddComponent<CraftingUI>();

        new GameObject("Tree").AddComponent<HitableTree>();
        ResourceManager.Instance.list.Add(0, new GameObject("Rock"));
        ChestManager.Instance.chests.Add(0, new GameObject("Chest").AddComponent<Chest>());
    }

    public static HitableMob SpawnMob(MobType type, Vector3 position, int hp)
    {
        GameObject gameObject = new GameObject(type.name);
        gameObject.transform.position = position;
        Mob mob = gameObject.AddComponent<Mob>();
        mob.mobType = type;
        mob.id = mobs++;
        MobManager.Instance.mobs.Add(mob.id, mob);
        HitableMob hitable = gameObject.AddComponent<HitableMob>();
        hitable.mob = mob;
        hitable.hp = hitable.maxHp = hp;
        return hitable;
    }
}
