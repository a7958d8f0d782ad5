/*
 * Tests drive level 1 of a new game with InGame.Do commands, then check either the screen text
 * from InGame.Show or the game's singleton managers. Because they share the "engine" collection,
 * xUnit runs them one at a time, and each test first calls InGame.Play(InGame.NewGame). Cell
 * narrows a check to one object's block of that text. Sprites print in brackets, as in "Icon
 * [Icon/Actor/100100]".
 */
using System;
using System.Linq;
using Game.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The board of level 1: hovering, clicking and unlocking cells, the cursor, and the conditions
/// that keep a cell hidden or locked.
/// </summary>
[Collection("engine")]
public class BoardTests
{
    /// <summary>The lines that `show` prints for one cell and its children.</summary>
    static string Cell(string screen, string name)
    {
        string[] lines = screen.Split('\n');
        // Matching the name plus a space stops a name from matching a longer name that starts with
        // it; a name that is not on screen gives -1, and lines[i] then throws and fails the test.
        int i = Array.FindIndex(lines, l => l.TrimStart().StartsWith(name + " "));
        int indent = lines[i].Length - lines[i].TrimStart().Length;
        // Keeps the found line (k == 0) and every following line indented deeper than it; e.g. a
        // cell at indent 4 keeps its children at 6 and 8 and stops at the next cell at 4.
        return string.Join("\n", lines.Skip(i).TakeWhile((l, k) => k == 0 || l.Length - l.TrimStart().Length > indent));
    }

    static TCActor Actor(int id)
    {
        return TCActorManager.Instance.GetActorByConfigId(id);
    }

    [Fact]
    public void HoverClickAndKeysRevealAndUnlockCells()
    {
        InGame.Play(InGame.NewGame);
        // Entered and clicked without a key, the locked cell 100101 should show the keyDisable
        // cursor, its selection border and lock sprite 1001, while the hidden cell 100100 prints
        // no Icon sprite.
        InGame.Do("enter EasterEgg_100101", "click EasterEgg_100101", "wait 1");
        string screen = InGame.Show();
        Assert.StartsWith("UIRoot cursor [Icon/Cursor/keyDisable]\n", screen);
        Assert.Contains("BorderBg [Icon/Actor/border_sel]", Cell(screen, "EasterEgg_100101"));
        Assert.Contains("Lock [Icon/Common/1001]", Cell(screen, "EasterEgg_100101"));
        Assert.DoesNotContain("Icon [", Cell(screen, "EasterEgg_100100"));

        InGame.Do("exit EasterEgg_100101", "click Monster_100006", "click Task_100001");
        screen = InGame.Show();
        Assert.StartsWith("UIRoot cursor [Icon/Cursor/normal]\n", screen);
        Assert.Contains("ClickEffect [ActorClickEffect/UnderAttack", Cell(screen, "Monster_100006"));
        Assert.Contains("ClickEffect [ActorClickEffect/Normal", Cell(screen, "Task_100001"));
        // Attacks monster 100006 once per wait until it is dead or no longer a TCMonster; the cap
        // of 20 rounds means a monster that survives ends the loop instead of hanging it. The
        // death is expected to reveal the icon of 100100.
        for (int i = 0; i < 20 && Actor(100006) is TCMonster imp && imp.alive; i++)
        {
            InGame.Do("wait 1", "click Monster_100006");
        }
        InGame.Do("wait 1");
        Assert.Contains("Icon [Icon/Actor/100100]", Cell(InGame.Show(), "EasterEgg_100100"));

        // Clicking 100100 puts out ThrowImage objects; entering them, at most 20 times, until
        // Player.Find finds none must leave a gold key in the item queue.
        InGame.Do("click EasterEgg_100100", "wait 3");
        for (int i = 0; i < 20 && Player.Find("ThrowImage") != null; i++)
        {
            InGame.Do("enter ThrowImage", "wait 1");
        }
        Assert.NotNull(TCItemQueue.Instance.GetGoldKey());
        // While the gold key is held, hovering 100101 shows the keyGold cursor; the click spends
        // the key, drops the Lock sprite and shows the icons of both 100101 and 100103.
        InGame.Do("enter EasterEgg_100101");
        Assert.StartsWith("UIRoot cursor [Icon/Cursor/keyGold]\n", InGame.Show());
        InGame.Do("click EasterEgg_100101", "wait 1");
        screen = InGame.Show();
        Assert.DoesNotContain("Lock [", Cell(screen, "EasterEgg_100101"));
        Assert.Contains("Icon [Icon/Actor/100101]", Cell(screen, "EasterEgg_100101"));
        Assert.Contains("Icon [Icon/Actor/100103]", Cell(screen, "EasterEgg_100103"));
        Assert.Null(TCItemQueue.Instance.GetGoldKey());

        // An item in the Using slot sets the useSkill cursor; starting a map drag cancels that use
        // and shows dragMap, and ending the drag gives the normal cursor back.
        TCItemQueue.Instance.AddItemInstance(TCItemManager.Instance.CreateItemInstance(2001), TCItemQueue.ItemPosition.Using);
        Assert.StartsWith("UIRoot cursor [Icon/Cursor/useSkill]\n", InGame.Show());
        UILevelContentScroll map = GameObject.Find("UILevelContent").GetComponent<UILevelContentScroll>();
        map.OnBeginDrag(new PointerEventData(EventSystem.current));
        Assert.False(TCItemQueue.Instance.IsUsingItem);
        Assert.StartsWith("UIRoot cursor [Icon/Cursor/dragMap]\n", InGame.Show());
        map.OnEndDrag(new PointerEventData(EventSystem.current));
        Assert.StartsWith("UIRoot cursor [Icon/Cursor/normal]\n", InGame.Show());
    }

    static TCItemInstance ToBag(int itemId)
    {
        TCItemInstance item = TCItemManager.Instance.CreateItemInstance(itemId);
        TCItemQueue.Instance.AddItemInstance(item, TCItemQueue.ItemPosition.Bag);
        return item;
    }

    /// <summary>
    /// A key lock takes one key of its own kind on a click and opens; without one it stays shut.
    /// A manual lock never opens by a click.
    /// </summary>
    [Fact]
    public void KeyOpensOnlyWithItsKeyAndTakesOneManualNever()
    {
        InGame.Play(InGame.NewGame);
        TCActor gold = Actor(100101), manual = Actor(100104);
        // Two of item 2001, which the asserts below count as silver keys; clicking either lock
        // while holding only these opens neither and spends none.
        ToBag(2001);
        ToBag(2001);
        gold.Clicked();
        manual.Clicked();
        Assert.Equal(TCActor.ActorStatus.Lock, gold.status);
        Assert.Equal(TCActor.ActorStatus.Lock, manual.status);
        Assert.Equal(2, TCItemQueue.Instance.GetSliveKey().count);

        // A Key:2001 condition lets the manual lock open with a silver key: the first click
        // unlocks it, and the second click, on an unlocked actor, takes no key, so two keys become
        // one.
        TCUnlockConditionManager.Instance.CreateCondition(manual, "Key:2001", manual.UnlockActor);
        manual.Clicked();
        Assert.Equal(TCActor.ActorStatus.Unlock, manual.status);
        manual.Clicked();
        Assert.Equal(1, TCItemQueue.Instance.GetSliveKey().count);
        ToBag(2002);
        gold.Clicked();
        Assert.Equal(TCActor.ActorStatus.Unlock, gold.status);
        Assert.Null(TCItemQueue.Instance.GetGoldKey());
    }

    /// <summary>
    /// ActorUnlock waits for one actor, for all of "a&amp;b" or for any of "a|b"; one already
    /// unlocked meets it at once (no condition). Item waits for that item to be used.
    /// </summary>
    [Fact]
    public void ActorUnlockAndItemConditionsFireWhenMet()
    {
        InGame.Play(InGame.NewGame);
        // Each callback counts its own calls and returns true through ++n > 0, so the counters
        // show which conditions fired and how often.
        int single = 0, all = 0, any = 0, used = 0, other = 0;
        TCUnlockConditionManager conditions = TCUnlockConditionManager.Instance;
        TCActor owner = Actor(100010);
        conditions.CreateCondition(owner, "ActorUnlock:100101", () => ++single > 0);
        conditions.CreateCondition(owner, "ActorUnlock:100101&100104", () => ++all > 0);
        conditions.CreateCondition(owner, "ActorUnlock:100104|100102", () => ++any > 0);
        Assert.Null(conditions.CreateCondition(owner, "ActorUnlock:100011", () => true));
        conditions.CreateCondition(owner, "Item:4000", () => ++used > 0);
        conditions.CreateCondition(owner, "Item:2002", () => ++other > 0);
        Assert.Equal(new[] { 0, 0, 0 }, new[] { single, all, any });

        // Unlocking 100101 meets only the single condition, since the "&" one still waits for
        // 100104, and 100103 unlocks along with it.
        Actor(100101).UnlockActor();
        Assert.Equal(new[] { 1, 0, 0 }, new[] { single, all, any });
        Assert.Equal(TCActor.ActorStatus.Unlock, Actor(100103).status);
        Actor(100104).UnlockActor();
        Assert.Equal(new[] { 1, 1, 1 }, new[] { single, all, any });

        // Using item 4000 from the bag unlocks 100102 and fires the Item:4000 callback once, while
        // the Item:2002 callback stays at zero.
        TCItemQueue.Instance.PreUseItem(ToBag(4000));
        Assert.Equal(TCActor.ActorStatus.Unlock, Actor(100102).status);
        Assert.Equal(1, used);
        Assert.Equal(0, other);
    }

    /// <summary>
    /// MonsterDead waits for a real death: a feigned one does not count, and a monster already
    /// dead meets it at once (no condition). The chest 100100 stays hidden at a feigned death.
    /// </summary>
    [Fact]
    public void MonsterDeadConditionFiresOnARealDeath()
    {
        InGame.Play(InGame.NewGame);
        int demonDead = 0, impDead = 0;
        TCUnlockConditionManager conditions = TCUnlockConditionManager.Instance;
        TCMonster demon = (TCMonster)Actor(100004), imp = (TCMonster)Actor(100006);
        conditions.CreateCondition(demon, "MonsterDead:100004", () => ++demonDead > 0);
        conditions.CreateCondition(imp, "MonsterDead:100006", () => ++impDead > 0);
        Assert.Equal(TCActor.ActorStatus.Unknow, Actor(100100).status);

        // Both monsters take 1000 pure damage; the imp's feigned death leaves its counter and the
        // hidden chest 100100 as they were, while the demon's real death fires its condition once.
        imp.feignDeath = true;
        imp.combat.Hurt(1000, TCCommon.AttackType.Pure);
        demon.combat.Hurt(1000, TCCommon.AttackType.Pure);
        Assert.Equal(0, impDead);
        Assert.Equal(TCActor.ActorStatus.Unknow, Actor(100100).status);
        Assert.Equal(1, demonDead);
        Assert.Null(conditions.CreateCondition(demon, "MonsterDead:100004", () => true));
    }
}
