/*
 * Deletes the inventory item under the cursor when the configured key is pressed, driven by Tick
 * from the InventoryGui Update postfix. On a key press Tick either deletes at once or, for the
 * first delete of an inventory session, stores the target and pushes a yes/no popup. OnYes and
 * OnNo clear that pending target and pop the popup. All state is static: ResetSession clears the
 * confirmation flag on Show and Hide, and CancelPending drops an open question.
 */
using HarmonyLib;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DelTT
{
    internal static class ItemDeleter
    {
        /// <summary>
        /// Reads the private m_dragGo field of InventoryGui. A non-null value is treated as an item
        /// being dragged.
        /// </summary>
        private static readonly AccessTools.FieldRef<InventoryGui, GameObject> DragGoRef =
            AccessTools.FieldRefAccess<InventoryGui, GameObject>("m_dragGo");

        /// <summary>
        /// Set only by OnYes. Once true, further deletes skip the popup until ResetSession runs.
        /// </summary>
        private static bool _confirmedThisSession;
        /// <summary>
        /// True from AskForConfirmation until ClearPending. While it is true, Tick handles nothing
        /// but the popup, and the two pending fields hold the item to delete.
        /// </summary>
        private static bool _popupOpen;
        private static Inventory _pendingInventory;
        private static ItemDrop.ItemData _pendingItem;

        public static void ResetSession()
        {
            _confirmedThisSession = false;
        }

        public static void Tick(InventoryGui gui)
        {
            if (_popupOpen)
            {
                // The popup can be closed from outside (e.g. the inventory got closed) – never keep a stale state.
                if (!UnifiedPopup.IsVisible() || !InventoryGui.IsVisible())
                {
                    ClearPending();
                    return;
                }

                // The popup is a normal dialog, so let Escape close it the usual way.
                if (ZInput.GetKeyDown(KeyCode.Escape))
                {
                    OnNo();
                }
                return;
            }

            // Cheap checks come first, so most frames return here before the hover lookup runs.
            if (!InventoryGui.IsVisible() || !ZInput.GetKeyDown(DelTTPlugin.DeleteKey.Value))
            {
                return;
            }

            if (IsInputBlocked(gui) || !TryGetHoveredItem(gui, out var inventory, out var item))
            {
                return;
            }

            // Deletes at once when this session is already confirmed, when confirmation is off, or
            // when no popup can be shown. Example with ConfirmFirstDelete on: the first press
            // shows the popup, and after Yes the next press deletes directly.
            if (_confirmedThisSession || !DelTTPlugin.ConfirmFirstDelete.Value || !UnifiedPopup.IsAvailable())
            {
                DeleteItem(inventory, item);
            }
            else
            {
                AskForConfirmation(inventory, item);
            }
        }

        public static void CancelPending()
        {
            // Returns at once when no question is open, so Hide and OnDestroy can call it every
            // time.
            if (!_popupOpen)
            {
                return;
            }
            ClearPending();
            if (UnifiedPopup.IsAvailable() && UnifiedPopup.IsVisible())
            {
                UnifiedPopup.Pop();
            }
        }

        /// <summary>
        /// The delete key must not react while the player is typing (also a sign or a rename),
        /// while another menu is open, or while an item is being dragged / split.
        /// </summary>
        private static bool IsInputBlocked(InventoryGui gui)
        {
            if (Chat.instance != null && Chat.instance.HasFocus())
            {
                return true;
            }
            if (Console.IsVisible() || TextInput.IsVisible() || Menu.IsVisible() || Minimap.IsOpen())
            {
                return true;
            }
            if (DragGoRef(gui) != null)
            {
                return true;
            }
            if (gui.m_splitDialog != null && gui.m_splitDialog.IsActive)
            {
                return true;
            }
            return IsTextFieldFocused();
        }

        private static bool IsTextFieldFocused()
        {
            // A missing EventSystem counts as nothing selected.
            GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            if (selected == null)
            {
                return false;
            }
            // Both TextMeshPro and legacy UI input fields are checked, because either kind may
            // hold the focus.
            var tmpField = selected.GetComponent<TMP_InputField>();
            if (tmpField != null && tmpField.isFocused)
            {
                return true;
            }
            var field = selected.GetComponent<InputField>();
            return field != null && field.isFocused;
        }

        /// <summary>
        /// Uses the same cursor position as the game.
        /// </summary>
        private static bool TryGetHoveredItem(InventoryGui gui, out Inventory inventory, out ItemDrop.ItemData item)
        {
            // The player grid is tried first. The container grid is tried only when a container is
            // open, so a slot in the player grid wins.
            Vector2i cursor = new Vector2i(ZInput.pointerPosition);
            if (TryGetFromGrid(gui.m_playerGrid, cursor, out inventory, out item))
            {
                return true;
            }
            if (gui.IsContainerOpen() && TryGetFromGrid(gui.ContainerGrid, cursor, out inventory, out item))
            {
                return true;
            }
            inventory = null;
            item = null;
            return false;
        }

        private static bool TryGetFromGrid(InventoryGrid grid, Vector2i cursor, out Inventory inventory, out ItemDrop.ItemData item)
        {
            inventory = null;
            item = null;
            // An inactive grid, or one without an inventory, yields no item even when the cursor
            // is over it.
            if (grid == null || !grid.gameObject.activeInHierarchy || grid.GetInventory() == null)
            {
                return false;
            }
            item = grid.GetItem(cursor); // returns null for an empty slot
            if (item == null)
            {
                return false;
            }
            inventory = grid.GetInventory();
            return true;
        }

        private static void AskForConfirmation(Inventory inventory, ItemDrop.ItemData item)
        {
            // The target is stored rather than deleted. The popup callbacks read it back when the
            // player answers.
            _pendingInventory = inventory;
            _pendingItem = item;
            _popupOpen = true;

            // The {0} slot in ConfirmBody receives the item description wrapped in an orange color
            // tag, for example a stack of 20 shown as "name x20".
            string body = string.Format(Texts.ConfirmBody, $"<color=orange>{Describe(item)}</color>");
            UnifiedPopup.Push(new YesNoPopup(Texts.ConfirmHeader, body, OnYes, OnNo, false, true));
        }

        private static void OnYes()
        {
            // The target is copied to locals first, because ClearPending nulls the fields before
            // DeleteItem runs.
            var inventory = _pendingInventory;
            var item = _pendingItem;
            ClearPending();
            UnifiedPopup.Pop();
            _confirmedThisSession = true;
            // If the inventory closed before the answer, nothing is deleted.
            if (InventoryGui.IsVisible())
            {
                DeleteItem(inventory, item);
            }
        }

        private static void OnNo()
        {
            ClearPending();
            UnifiedPopup.Pop();
        }

        private static void ClearPending()
        {
            _popupOpen = false;
            _pendingInventory = null;
            _pendingItem = null;
        }

        private static void DeleteItem(Inventory inventory, ItemDrop.ItemData item)
        {
            // The target is checked again because time may pass between the key press and Yes. An
            // item no longer in this inventory is ignored.
            if (inventory == null || item == null || !inventory.ContainsItem(item))
            {
                return; // it moved or vanished in the meantime
            }
            var player = Player.m_localPlayer;
            // Unequipping applies only to the local player's own inventory. Container items skip
            // it, and an equipped item is unequipped before removal.
            if (player != null && inventory == player.GetInventory() && player.IsItemEquiped(item))
            {
                player.UnequipItem(item, false);
            }
            // The name is built before RemoveItem, so the message shows the item as it was when
            // deleted.
            string name = Describe(item);
            if (!inventory.RemoveItem(item))
            {
                // When RemoveItem reports failure, no message is shown.
                return;
            }
            if ((object)player != null)
            {
                player.Message(MessageHud.MessageType.TopLeft, string.Format(Texts.Deleted, name), 0, null, false);
            }
        }

        private static string Describe(ItemDrop.ItemData item)
        {
            // Falls back to the raw shared name when no Localization instance exists. Stacks above
            // 1 get a count, so a stack of 5 gives "name x5".
            string name = Localization.instance != null ? Localization.instance.Localize(item.m_shared.m_name) : item.m_shared.m_name;
            return item.m_stack > 1 ? $"{name} x{item.m_stack}" : name;
        }
    }
}
