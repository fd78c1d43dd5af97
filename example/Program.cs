// The start: does the host's part for the plug-in. It builds a fresh game on the stand-ins in
// stubs/, loads DelTT as BepInEx does, then runs one frame after each command read from standard
// input (README lists them).
using System;
using System.Linq;
using DelTT;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The game-wide singletons are set before the plug-in is added on the last line of this block,
// because AddComponent runs Awake at once.
var player = Player.m_localPlayer = new Player();
var chest = new Inventory(8, 4);
Chat.instance = new Chat();
Localization.instance = new Localization();
UnifiedPopup.m_available = true;
EventSystem.current = new GameObject().AddComponent<EventSystem>();
var textField = new GameObject();
// The field only counts once "set field on" makes it the selected object.
textField.AddComponent<InputField>().isFocused = true;
var gui = new GameObject().AddComponent<InventoryGui>();
var host = new GameObject();
host.AddComponent<DelTTPlugin>();

string line;
while ((line = System.Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    bool done;
    try
    {
        // An empty line counts as success and still runs a frame.
        done = words.Length == 0 || Run(words);
    }
    catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException)
    {
        done = false;
    }
    if (!done)
    {
        System.Console.WriteLine($"Unknown command or bad argument: {line}");
    }
    // Each input line is one frame: Update runs on every component of the inventory screen's
    // object, then the key is cleared so a key press lasts exactly one frame.
    gui.gameObject.SendMessage("Update");
    ZInput.m_pressed = null;
}
// Destroy sends OnDestroy to the host's components, which is where the plug-in unloads.
UnityEngine.Object.Destroy(host);

bool Run(string[] words)
{
    switch (words[0])
    {
        case "item":
            // Syntax: item chest|player x y name [count]; for example "item player 0 0 Wood 20"
            // puts Wood x20 in slot 0,0, and count defaults to 1.
            var item = new ItemDrop.ItemData { m_stack = words.Length > 5 ? int.Parse(words[5]) : 1 };
            item.m_shared.m_name = words[4];
            var inventory = words[1] == "chest" ? chest : words[1] == "player" ? player.GetInventory() : null;
            // AddItem refuses cells outside the 8 by 4 grid and replaces whatever already sits in
            // the cell.
            return inventory != null && inventory.AddItem(item, int.Parse(words[2]), int.Parse(words[3]));
        case "equip":
        case "drag":
            var slotItem = player.GetInventory().GetItemAt(int.Parse(words[1]), int.Parse(words[2]));
            if (slotItem == null)
            {
                return false;
            }
            if (words[0] == "equip")
            {
                player.EquipItem(slotItem);
            }
            else
            {
                // Dragging only marks the screen as dragging; which item is dragged is not
                // recorded.
                gui.SetDragging(true);
            }
            return true;
        case "drop":
            gui.SetDragging(false);
            return true;
        case "language":
            Localization.instance.m_language = words[1];
            return true;
        case "word":
            Localization.instance.m_words[words[1]] = string.Join(' ', words.Skip(2));
            return true;
        case "open":
            // Plain "open" shows only the player grid; "open chest" also shows the chest grid,
            // which starts at y 500.
            gui.Show(words.Length > 1 && words[1] == "chest" ? chest : null);
            return true;
        case "close":
            gui.Hide();
            return true;
        case "pointer":
            // With 100-unit cells, "pointer 50 50" hits player slot 0,0 and "pointer 50 550" hits
            // chest slot 0,0.
            ZInput.pointerPosition = new Vector2(int.Parse(words[1]), int.Parse(words[2]));
            return true;
        case "key":
            // Only the key names that KeyCode defines parse; any other name is rejected.
            if (!Enum.TryParse(words[1], out KeyCode key))
            {
                return false;
            }
            ZInput.m_pressed = key;
            return true;
        case "yes":
        case "no":
            // Fails when no popup is shown, which prints the unknown-command line.
            return UnifiedPopup.Press(words[0] == "yes");
        case "set":
            bool on = words[2] == "on" ? true : words[2] == "off" ? false : throw new FormatException();
            switch (words[1])
            {
                case "chat": Chat.instance.m_focus = on; break;
                case "console": Console.m_visible = on; break;
                case "textinput": TextInput.m_visible = on; break;
                case "menu": Menu.m_visible = on; break;
                case "minimap": Minimap.m_open = on; break;
                case "split": gui.m_splitDialog.IsActive = on; break;
                case "field": EventSystem.current.currentSelectedGameObject = on ? textField : null; break;
                case "popups": UnifiedPopup.m_available = on; break;
                default: return false;
            }
            return true;
        case "list":
            foreach (var (owner, items) in new[] { ("player", player.GetInventory()), ("chest", chest) })
            {
                foreach (var each in items.GetAllItems())
                {
                    string equipped = player.IsItemEquiped(each) ? " equipped" : "";
                    // Prints lines such as "player 0,0 Wood x20 equipped".
                    System.Console.WriteLine($"{owner} {each.m_gridPos.x},{each.m_gridPos.y} {each.m_shared.m_name} x{each.m_stack}{equipped}");
                }
            }
            return true;
        default:
            return false;
    }
}
