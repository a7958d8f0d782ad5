/*
 * Checks the bag and equipment through two routes. One is host commands that click, drag, hover
 * and press keys on a fresh level 1, checked through the show text. The other is direct calls on
 * TCItemManager and TCItemQueue that add or use items without the board. Small helpers read the
 * queue and turn a held item into the ItemBag or EquipBag widget name that commands take. One
 * setup shared by two tests kills the rat from its nest so its potion lies ready.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Pos = TCItemQueue.ItemPosition;

/// <summary>
/// Items in level 1: picking up loot into the bag, using, equipping, composing and dropping, and
/// the queue's rules. The rat nest lets out a rat that throws a healing potion; the armoury chest
/// gives a fire bomb and the guard set, and the bubble jar four bubbles, all picked up by
/// themselves.
/// </summary>
[Collection("engine")]
public class ItemTests
{
    /// <summary>
    /// Gives an empty array in place of null when the position holds nothing, so callers can run
    /// LINQ on the result.
    /// </summary>
    static TCItemInstance[] In(Pos pos)
    {
        return TCItemQueue.Instance.GetItemInstancesByPos(pos) ?? new TCItemInstance[0];
    }

    static TCItemInstance Held(int id)
    {
        // Searches every position by item id; the tests read null as not held.
        return TCItemQueue.Instance.GetItemInstanceByItemId(id, Pos.All);
    }

    static string Slot(int id)
    {
        TCItemInstance item = Held(id);
        // Builds the widget name from the equipment or item bag plus the item's index, for example
        // ItemBag/0 for the first item slot. For an item not held, item is null and this line
        // throws.
        return (item.config.IsEquip ? "EquipBag/" : "ItemBag/") + item.index;
    }

    /// <summary>A new game; the rat comes out of its nest and is killed, and its potion lies on the board.</summary>
    static void KillTheRat()
    {
        InGame.Play(InGame.NewGame);
        // Clicking the nest lets the rat out.
        InGame.Do("click EasterEgg_100200", "wait 3");
        // At most twenty clicks. The ?. and == true stop the loop both when the rat is dead and
        // when no actor with that id is found.
        for (int i = 0; i < 20 && InGame.Monster(100201)?.alive == true; i++)
        {
            InGame.Do("click Monster_100201", "wait 0.5");
        }
        // The wait lets the potion land as a ThrowImage.
        InGame.Do("wait 2.5");
    }

    static TCItemInstance Add(int id, Pos pos = Pos.Bag)
    {
        // Creates the item apart from the board and places it directly at pos. CreateItemInstance
        // gives null for a unique item already held.
        TCItemInstance item = TCItemManager.Instance.CreateItemInstance(id);
        TCItemQueue.Instance.AddItemInstance(item, pos);
        return item;
    }

    [Fact]
    public void LootIsPickedUpIntoTheBagShownWithItsTipsAndTheBagsSwitch()
    {
        KillTheRat();
        // The potion is on the board and not yet in the bag.
        Assert.Null(Held(4050));
        // Entering the image picks it up; entering slot 0 opens the tip checked below.
        InGame.Do("enter ThrowImage", "wait 2.5", "enter ItemBag/0", "wait 0.5");
        Assert.Equal(Pos.Bag, Held(4050).position);
        string screen = InGame.Show();
        Assert.Contains("Item [Icon/Item/4050]", screen);
        Assert.Contains("Name \"Healing potion\"", screen);
        Assert.Contains("Value \"Consumable\"", screen);

        // The armoury chest gives the four guard pieces. The equipment tab shows them and hides
        // the potion, and Tab switches back.
        InGame.Do("click EasterEgg_100202", "wait 10", "click BtnEquipTab", "wait 0.5");
        Assert.Equal(new[] { 4090, 4091, 4092, 4093 }, In(Pos.Bag).Select(i => i.config.id).Where(id => id >= 4090).OrderBy(id => id));
        screen = InGame.Show();
        Assert.Contains("Item [Icon/Equip/4090]", screen);
        Assert.DoesNotContain("Item [Icon/Item/4050]", screen);
        InGame.Do("key Tab", "wait 0.5");
        Assert.Contains("Item [Icon/Item/4050]", InGame.Show());
    }

    [Fact]
    public void APotionHealsAtOnceABombGoesToTheUsingSlotAndHurtsTheMonsterItIsUsedOn()
    {
        KillTheRat();
        InGame.Do("enter ThrowImage", "wait 2.5");
        float hp = InGame.Player.hp;
        // Right-clicking the potion heals at once, by more than 20, and uses it up.
        InGame.Do("rclick ItemBag/0", "wait 3");
        Assert.True(InGame.Player.hp > hp + 20, hp + " -> " + InGame.Player.hp);
        Assert.Null(Held(4050));

        InGame.Do("click EasterEgg_100202", "wait 10");
        // Right-clicking the bomb does not throw it but enters using mode, shown by the cursor.
        // Escape leaves that mode and keeps the bomb.
        InGame.Do("enter " + Slot(4051), "rclick " + Slot(4051), "wait 0.2");
        Assert.Equal(4051, TCItemQueue.Instance.GetItemUsing().config.id);
        Assert.StartsWith("UIRoot cursor [Icon/Cursor/useItem]", InGame.Show());
        InGame.Do("key Escape", "wait 0.2");
        Assert.False(TCItemQueue.Instance.IsUsingItem);
        Assert.StartsWith("UIRoot cursor [Icon/Cursor/normal]", InGame.Show());

        // With the potion used, the bomb is in slot 0, and Q then puts it in using mode.
        Assert.Equal("ItemBag/0", Slot(4051));
        InGame.Do("key Q", "wait 0.2");
        Assert.True(TCItemQueue.Instance.IsUsingItem);
        float demonHp = InGame.Monster(100004).combat.hp;
        // Clicking the demon while in using mode throws the bomb at it: at least 35 damage, the
        // bomb gone and using mode over.
        InGame.Do("enter Monster_100004", "click Monster_100004", "wait 0.2");
        Assert.True(InGame.Monster(100004).combat.hp <= demonHp - 35, demonHp + " -> " + InGame.Monster(100004).combat.hp);
        Assert.Null(Held(4051));
        Assert.False(TCItemQueue.Instance.IsUsingItem);
    }

    [Fact]
    public void EquipmentDraggedOntoAStoreIsSoldForTheGoldOfItsQualityAConsumableIsNot()
    {
        InGame.Play(InGame.NewGame);
        InGame.Do("click EasterEgg_100202", "wait 10", "click BtnEquipTab");
        // The guard weapon dragged onto the store is sold. Entering the two images it throws
        // brings gold to 60.
        InGame.Do("drag " + Slot(4090) + " Store_100250", "wait 3", "enter ThrowImage", "enter ThrowImage", "wait 3");
        Assert.Null(Held(4090));
        Assert.Contains("Gold \"60\"", InGame.Show());

        // The bomb dragged onto the store throws nothing, and the gold stays at 60.
        InGame.Do("click BtnItemTab", "drag " + Slot(4051) + " Store_100250", "wait 3");
        Assert.DoesNotContain("ThrowImage \"", InGame.Show());
        Assert.Equal(60, InGame.Player.gold);
    }

    [Fact]
    public void AWeaponDraggedOnItsSlotRaisesAttackAndTheWholeSetGivesItsBuff()
    {
        InGame.Play(InGame.NewGame);
        InGame.Do("click EasterEgg_100202", "wait 10", "click BtnEquipTab");
        float atk = InGame.Player.atk;
        // Equipping the guard weapon raises attack. Alpha1 takes it back to the bag, and attack
        // returns exactly to its old value.
        InGame.Do("drag " + Slot(4090) + " EquipWeapon", "wait 0.2");
        Assert.Equal(Pos.Weapon, Held(4090).position);
        Assert.True(InGame.Player.atk > atk);
        InGame.Do("key Alpha1", "wait 0.2");
        Assert.Equal(Pos.Bag, Held(4090).position);
        Assert.Equal(atk, InGame.Player.atk);

        foreach (int id in new[] { 4090, 4091, 4092 })
        {
            // Slot is read as each command is built, so every right-click uses the piece's current
            // index after the last one moved.
            InGame.Do("rclick " + Slot(id), "wait 0.2");
        }
        // Three pieces give no set buff. The fourth brings buff 1400, and hovering the armour slot
        // shows its tip with the set count 4/4.
        Assert.Null(TCBuffQueue.Instance.GetPlayerBuff(1400));
        InGame.Do("rclick " + Slot(4093), "enter EquipArmor", "wait 0.5");
        Assert.NotNull(TCBuffQueue.Instance.GetPlayerBuff(1400));
        string screen = InGame.Show();
        Assert.Contains("Item [Icon/Buff/1400]", screen);
        Assert.Contains("EquipmentName \"Guard set(4/4)\"", screen);
        Assert.Contains("Desc \"Blocks part of some hits.\\nMail of the guard set.\"", screen);
    }

    [Fact]
    public void FourBubblesBecomeARedGem()
    {
        InGame.Play(InGame.NewGame);
        // The jar's four bubbles compose straight away: none of 4062 is left and one red gem 1119
        // is held.
        InGame.Do("click EasterEgg_100203", "wait 10");
        Assert.Null(Held(4062));
        Assert.Equal(1, Held(1119).count);
        Assert.Contains("Item [Icon/Item/1119]", InGame.Show());
    }

    [Fact]
    public void AnItemDraggedOutOfTheHudLeavesTheBag()
    {
        InGame.Play(InGame.NewGame);
        InGame.Do("click EasterEgg_100202", "wait 10");
        // The slot is read before the drag, since the bomb has no slot after it.
        string slot = Slot(4051);
        InGame.Do("drag " + slot + " Monster_100004", "wait 0.2");
        Assert.Null(Held(4051));
        // Substring(8) drops the ItemBag/ prefix. The slot stays in the HUD with its hotkey image
        // but an empty Item.
        Assert.Contains("ItemBag []\n                " + slot.Substring(8) + " [Icon/ImageItem/item]\n                  HotKey [Icon/ImageItem/hotKey_Q]\n                  Item []", InGame.Show());
    }

    /// <summary>
    /// Like items stack while the sum stays below stackMax; a unique item is made only once; a
    /// use takes one from a stack, and a use that fails (full hp) takes none.
    /// </summary>
    [Fact]
    public void StacksUniqueItemsAndConsumption()
    {
        InGame.Play(InGame.NewGame);
        TCItemInstance potion = Add(4050);
        // Nine potions make two stacks. The first keeps eight as later potions join it, and the
        // ninth starts a new stack of one.
        for (int i = 0; i < 8; i++)
        {
            Add(4050);
        }
        Assert.Equal(new[] { 1, 8 }, In(Pos.Bag).Select(i => i.count).OrderBy(c => c));
        // A unique item can be made while none is held; once one is in the bag, CreateItemInstance
        // returns null.
        Assert.NotNull(TCItemManager.Instance.CreateItemInstance(4064));
        Add(4064);
        Assert.Null(TCItemManager.Instance.CreateItemInstance(4064));

        // At full hp the potion's use fails and the stack keeps eight; after the player loses 50
        // hp, a use takes one.
        TCItemQueue.Instance.PreUseItem(potion);
        Assert.Equal(8, potion.count);
        InGame.Player.SetHp(InGame.Player.hp - 50, false);
        TCItemQueue.Instance.PreUseItem(potion);
        Assert.Equal(7, potion.count);
    }

    /// <summary>
    /// Equipment goes to the slot of its type and swaps with what is there; the set buff comes
    /// with the fourth piece of one set and goes with any piece.
    /// </summary>
    [Fact]
    public void EquipSlotsAndSetDetection()
    {
        InGame.Play(InGame.NewGame);
        TCItemInstance guard = Add(4090), thorn = Add(4094);
        // Both 4090 and 4094 are weapons. The guard goes to the weapon slot, then the thorn takes
        // its place and the guard drops into the thorn's old bag index.
        TCItemQueue.Instance.PreUseItem(guard);
        int thornSlot = thorn.index;
        TCItemQueue.Instance.PreUseItem(thorn);
        Assert.Equal(Pos.Weapon, thorn.position);
        Assert.Equal(Pos.Bag, guard.position);
        Assert.Equal(thornSlot, guard.index);
        // A normal item has no slot of its own and maps to Pos.All.
        Assert.Equal(Pos.All, TCItemQueue.GetItemPositionByEquipType(TCItemCommon.ItemType.Normal));

        foreach (int id in new[] { 4091, 4092, 4093 })
        {
            // With the thorn as weapon, the other three guard pieces make no set, so neither buff
            // 1400 nor 1401 comes.
            TCItemQueue.Instance.PreUseItem(Add(id));
        }
        Assert.Null(TCBuffQueue.Instance.GetPlayerBuff(1400));
        Assert.Null(TCBuffQueue.Instance.GetPlayerBuff(1401));
        // Swapping the guard weapon back completes the set and brings 1400; taking off any piece,
        // here 4092, removes it.
        TCItemQueue.Instance.PreUseItem(guard);
        Assert.NotNull(TCBuffQueue.Instance.GetPlayerBuff(1400));
        TCItemQueue.Instance.UnloadEquipment(Held(4092));
        Assert.Null(TCBuffQueue.Instance.GetPlayerBuff(1400));
    }

    /// <summary>Composing takes the whole stack once it holds enough: four, or five for effect 10029.</summary>
    [Fact]
    public void ComposingNeedsFourOrFiveOfAKind()
    {
        InGame.Play(InGame.NewGame);
        for (int i = 0; i < 4; i++)
        {
            // Four of 4071 stay a stack of four. The fifth takes the whole stack and makes 1137,
            // so 4071 needs five.
            Add(4071);
        }
        Assert.Equal(4, Held(4071).count);
        Assert.Null(Held(1137));
        Add(4071);
        Assert.Null(Held(4071));
        Assert.Equal(Pos.Bag, Held(1137).position);
    }
}
