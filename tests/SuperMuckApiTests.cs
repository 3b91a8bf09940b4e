/*
 * Checks the mod API against a running game. xUnit makes a new instance for each test, so the
 * constructor runs Host.Start before every test. Each test then changes static game state through
 * singletons such as Server.clients, ChatBox.Instance and ItemManager.Instance, and checks the
 * visible result. Two tests clear the unlock list or the inventory first, so earlier additions
 * don't leak into their assertions.
 */
using System.Linq;
using SuperMuckApi;
using UnityEngine;
using Xunit;

public class SuperMuckApiTests
{
    public SuperMuckApiTests() => Host.Start();

    [Fact]
    public void ChatRunsTheRegisteredCommandThenTheGamesOwn()
    {
        string[] args = null;
        CommandManager.RegisterCommand("echo", received => args = received);
        // "/echoes" must not trigger "echo", so the whole first word has to match the registered
        // name.
        ChatBox.Instance.ChatCommand("/echoes a");
        Assert.Null(args);
        ChatBox.Instance.ChatCommand("/echo a b");
        // The handler receives the command name as the first element, followed by each
        // space-separated argument.
        Assert.Equal(new[] { "echo", "a", "b" }, args);

        Server.clients[1] = new Client { player = new Player { username = "Bob" } };
        // A registered command doesn't stop the game's own /kick from running, and /kick removes
        // the client whose username matches.
        ChatBox.Instance.ChatCommand("/kick Bob");
        Assert.False(Server.clients.ContainsKey(1));
    }

    [Fact]
    public void TypingSuggestsCommandsAndClients()
    {
        Commands commands = Object.FindObjectsOfType<Commands>().Single();
        string Suggest(string text)
        {
            commands.inputField.text = text;
            // Advances one 0.25-second frame so the suggestion text updates before it is read.
            Engine.Frame(0.25f);
            return commands.suggestText.text;
        }
        Server.clients[2] = new Client { player = new Player { username = "Crabby" } };
        ChatBox.Instance.typing = true;
        Assert.Equal("/give", Suggest("/gi"));
        Assert.Equal("/kick", Suggest("/ki"));
        // After /kick, the suggestion completes the argument to a client username.
        Assert.Equal("/kick Crabby", Suggest("/kick AB"));
        Assert.Equal("", Suggest(""));
        Suggest("/gi");
        ChatBox.Instance.typing = false;
        // Once typing is off, the same input gives no suggestion.
        Assert.Equal("", Suggest("/gi"));
    }

    [Fact]
    public void ModdedItemsTakeTheNextIdsAtInit()
    {
        int count = ModedItemManager.moddedItems.Count;
        // Modded items take the last ids: with 10 items and 2 modded, they get ids 8 and 9.
        Assert.Equal(Enumerable.Range(ItemManager.Instance.allItems.Count - count, count), ModedItemManager.moddedItems.Select(item => item.id));
        foreach (ModdedItem item in ModedItemManager.moddedItems)
            Assert.Same(item, ItemManager.Instance.GetItemByName(item.name));
        ModdedItem sign = (ModdedItem)ItemManager.Instance.GetItemByName("Sign");
        Assert.Equal(CraftingType.building, sign.craftingType);
        Assert.Equal(new[] { ItemManager.Instance.GetItemByName("Rock"), ItemManager.Instance.GetItemByName("Post") }, sign.requirements.Select(requirement => requirement.item));
    }

    [Fact]
    public void CraftableItemsJoinOnlyTheirStationsTab()
    {
        Assert.Equal(new[] { "Turret", "Turret Ammo" }, Host.Find<CraftingUI>("building").tabs[0].items.Select(item => item.name));
        Assert.Empty(Host.Find<CraftingUI>("Handcrafting").tabs[0].items);
    }

    [Fact]
    public void AddingARequirementUnlocksCraftableItems()
    {
        UiEvents.Instance.unlocked.Clear();
        InventoryUI.Instance.AddItemToInventory(Host.Item("Rock"));
        Assert.Equal(new[] { ItemManager.Instance.GetItemByName("Turret").id }, UiEvents.Instance.unlocked);
    }

    [Fact]
    public void GiveItemFillsTheInventory()
    {
        Host.ClearInventory();
        // Arguments use the chat form: command name, item name, amount.
        global::SuperMuckApi.SuperMuckApi.GiveItem(new[] { "give", "Iron bar", "3" });
        Assert.Equal(new[] { "3 Iron bar" }, Host.Inventory());
    }

    [Fact]
    public void MuckElementsGiveTheCurrentWorld()
    {
        HitableMob mob = Host.Mob(MobType.MobBehaviour.Neutral, new Vector3(-1000, 0, 0));
        Assert.Contains(mob.mob, MuckElements.HitableMobs.Values);
        Assert.Equal("Chest", MuckElements.Chests.Values.Single().name);
        Assert.Equal("Rock", MuckElements.HitableRocks.Values.Single().name);
        Assert.Contains(MuckElements.HitableTrees, tree => tree.name == "Tree");
    }
}
