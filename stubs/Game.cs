// A plain stand-in for the game: its inventory screen, items, input, popups, chat and player.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class InventoryGui : MonoBehaviour
{
    private static bool _visible;
    private GameObject m_dragGo;
    private Inventory m_currentContainer;
    public InventoryGrid m_playerGrid;
    public SplitDialog m_splitDialog = new SplitDialog();

    public InventoryGrid ContainerGrid { get; private set; }

    public static bool IsVisible() => _visible;

    public void Show(Inventory container)
    {
        _visible = true;
        m_currentContainer = container;
        m_playerGrid.m_inventory = Player.m_localPlayer.GetInventory();
        ContainerGrid.m_inventory = container;
        ContainerGrid.gameObject.SetActive(container != null);
    }

    public void Hide()
    {
        _visible = false;
        m_currentContainer = null;
        ContainerGrid.gameObject.SetActive(false);
    }

    public bool IsContainerOpen() => m_currentContainer != null;

    public void SetDragging(bool dragging) => m_dragGo = dragging ? new GameObject() : null;

    private void Awake()
    {
        m_playerGrid = new GameObject().AddComponent<InventoryGrid>();
        ContainerGrid = new GameObject().AddComponent<InventoryGrid>();
        ContainerGrid.m_position = new Vector2i(0, 500);
        ContainerGrid.gameObject.SetActive(false);
    }

    /// <summary>
    /// An empty body here, while the game's inventory screen does its per-frame work in Update.
    /// </summary>
    private void Update()
    {
    }
}

public class SplitDialog
{
    public bool IsActive { get; set; }
}

public class InventoryGrid : MonoBehaviour
{
    public Inventory m_inventory;
    public Vector2i m_position;
    public int m_elementSpace = 100;

    public Inventory GetInventory() => m_inventory;

    /// <summary>
    /// Maps the pointer onto fixed 100-unit cells counted from m_position, where the game hit-tests
    /// its on-screen slot elements instead.
    /// </summary>
    public ItemDrop.ItemData GetItem(Vector2i cursorPosition)
    {
        int x = cursorPosition.x - m_position.x;
        int y = cursorPosition.y - m_position.y;
        return x < 0 || y < 0 ? null : m_inventory.GetItemAt(x / m_elementSpace, y / m_elementSpace);
    }
}

public class Inventory
{
    private readonly List<ItemDrop.ItemData> m_inventory = new List<ItemDrop.ItemData>();
    private readonly int m_width;
    private readonly int m_height;

    public Inventory(int width, int height)
    {
        m_width = width;
        m_height = height;
    }

    public List<ItemDrop.ItemData> GetAllItems() => m_inventory;

    public bool ContainsItem(ItemDrop.ItemData item) => m_inventory.Contains(item);

    public bool RemoveItem(ItemDrop.ItemData item) => m_inventory.Remove(item);

    public ItemDrop.ItemData GetItemAt(int x, int y) => m_inventory.FirstOrDefault(item => item.m_gridPos.x == x && item.m_gridPos.y == y);

    public bool AddItem(ItemDrop.ItemData item, int x, int y)
    {
        if (x < 0 || y < 0 || x >= m_width || y >= m_height)
        {
            return false;
        }
        m_inventory.Remove(GetItemAt(x, y));
        item.m_gridPos = new Vector2i(x, y);
        m_inventory.Add(item);
        return true;
    }
}

public class ItemDrop
{
    public class ItemData
    {
        public SharedData m_shared = new SharedData();
        public int m_stack = 1;
        public Vector2i m_gridPos;

        public class SharedData
        {
            public string m_name;
        }
    }
}

public struct Vector2i
{
    public int x;
    public int y;

    public Vector2i(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public Vector2i(Vector2 v) : this((int)v.x, (int)v.y)
    {
    }
}

public static class ZInput
{
    public static KeyCode? m_pressed;

    public static Vector2 pointerPosition { get; set; }

    /// <summary>
    /// True only for the one key the example set for the current frame, where the game reads its
    /// live input.
    /// </summary>
    public static bool GetKeyDown(KeyCode key) => m_pressed == key;
}

public class YesNoPopup
{
    public readonly string m_header;
    public readonly string m_text;
    public readonly Action m_yes;
    public readonly Action m_no;

    public YesNoPopup(string header, string text, Action yesCallback, Action noCallback, bool first, bool second)
    {
        m_header = header;
        m_text = text;
        m_yes = yesCallback;
        m_no = noCallback;
    }
}

public static class UnifiedPopup
{
    public static bool m_available;
    private static YesNoPopup m_shown;

    public static bool IsAvailable() => m_available;

    public static bool IsVisible() => m_shown != null;

    public static void Push(YesNoPopup popup)
    {
        m_shown = popup;
        System.Console.WriteLine($"Popup: {popup.m_header}\n{popup.m_text}");
    }

    public static void Pop()
    {
        m_shown = null;
        System.Console.WriteLine("Popup closed");
    }

    public static bool Press(bool yes)
    {
        if (m_shown == null)
        {
            return false;
        }
        (yes ? m_shown.m_yes : m_shown.m_no)();
        return true;
    }
}

public class Chat
{
    public static Chat instance;
    public bool m_focus;

    public bool HasFocus() => m_focus;
}

public static class Console
{
    public static bool m_visible;

    public static bool IsVisible() => m_visible;
}

public static class TextInput
{
    public static bool m_visible;

    public static bool IsVisible() => m_visible;
}

public static class Menu
{
    public static bool m_visible;

    public static bool IsVisible() => m_visible;
}

public static class Minimap
{
    public static bool m_open;

    public static bool IsOpen() => m_open;
}

public class MessageHud
{
    public enum MessageType
    {
        TopLeft
    }
}

public class Player
{
    public static Player m_localPlayer;
    private readonly Inventory m_inventory = new Inventory(8, 4);
    private readonly List<ItemDrop.ItemData> m_equipped = new List<ItemDrop.ItemData>();

    public Inventory GetInventory() => m_inventory;

    public bool IsItemEquiped(ItemDrop.ItemData item) => m_equipped.Contains(item);

    public void EquipItem(ItemDrop.ItemData item) => m_equipped.Add(item);

    public void UnequipItem(ItemDrop.ItemData item, bool triggerEquipEffects)
    {
        m_equipped.Remove(item);
        System.Console.WriteLine($"Unequipped: {item.m_shared.m_name}");
    }

    /// <summary>
    /// Prints the text and ignores the amount, icon and flag, while the game shows the message on
    /// its HUD.
    /// </summary>
    public void Message(MessageHud.MessageType type, string msg, int amount, Sprite icon, bool flag) => System.Console.WriteLine($"{type}: {msg}");
}

public class Localization
{
    public static Localization instance;
    public string m_language = "English";
    public readonly Dictionary<string, string> m_words = new Dictionary<string, string>();

    public string GetSelectedLanguage() => m_language;

    public string Localize(string text) =>
        Regex.Replace(text, @"\$(\w+)", match => m_words.TryGetValue(match.Groups[1].Value, out string word) ? word : match.Value);
}
