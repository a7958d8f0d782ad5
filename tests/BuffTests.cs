/*
 * Each fact starts a new game and then works on the engine's shared singletons in one of two ways:
 * it either plays pointer steps through InGame.Do and reads the screen text from InGame.Show, or
 * it calls TCBuffQueue and TCBuffManager directly. The two helpers build a buff from its config id
 * and put it on the player or a monster. Handlers added to damageFixed pass each value through
 * unchanged and record it, so the order and source of damage can be asserted. The engine
 * collection keeps these facts from running in parallel with others that share it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.BuffScript;
using Xunit;

/// <summary>
/// Buffs on the player and on monsters: level 1's poison toad (buffs 5004 and 5005 on it, poison
/// 5003 on whoever kills it), the HUD and monster-cell icons with their tips, and the rules of
/// the buff queue and scripts.
/// </summary>
[Collection("engine")]
public class BuffTests
{
    /// <summary>
    /// Asserts that the add succeeded, so a full queue fails the test at the add instead of at a
    /// later check.
    /// </summary>
    static TCBuffInstance AddToPlayer(int id)
    {
        TCBuffInstance buff = TCBuffManager.Instance.CreateBuffInstance(id);
        Assert.True(TCBuffQueue.Instance.AddPlayerBuff(buff, TCPlayerManager.Instance.player));
        return buff;
    }

    /// <summary>
    /// Unlike AddToPlayer, the result of the add is ignored; callers check the returned buff's
    /// actor to tell whether the monster took it.
    /// </summary>
    static TCBuffInstance AddToMonster(TCMonster monster, int id)
    {
        TCBuffInstance buff = TCBuffManager.Instance.CreateBuffInstance(id);
        TCBuffQueue.Instance.AddMonsterBuff(monster, buff);
        return buff;
    }

    [Fact]
    public void TheToadsPoisonLowersHpEachRoundUntilItEndsAndItsTipShowsTheRoundsLeft()
    {
        InGame.Play(InGame.NewGame);
        // Two clicks on the toad with waits between them, then the pointer rests on the player's
        // Buff1 icon so its tip is on the screen.
        InGame.Do("click Monster_100300", "wait 1", "click Monster_100300", "wait 3", "enter Buff1", "wait 1");
        string screen = InGame.Show();
        Assert.Contains("Item [Icon/Buff/5003]", screen);
        Assert.Contains("UIPlayerBuffTips []\n      Icon [Icon/Buff/5003]\n      Name \"Toad poison\"\n      Value \"Rounds left:2\"\n      Desc \"Loses 5 hp on each attack.\"", screen);
        var poison = new List<float>();
        // The handler sets damage to value, so it records without changing anything, and it keeps
        // only damage whose source buff is 5003. It is added before the next clicks so that it
        // sees the poison's hits.
        InGame.Player.damageFixed += (ref float value, TCCommon.AttackType type, TCCombat enemy, TCItemInstance item, TCBuffInstance buff, out float damage) =>
        {
            damage = value;
            if (buff != null && buff.config.id == 5003)
            {
                poison.Add(value);
            }
        };
        InGame.Do("exit Buff1", "wait 1", "click Monster_100004", "wait 1");
        // The tip showed 2 rounds left; after one more click on monster 100004, 1 is left and the
        // icon is still shown.
        Assert.Equal(1, TCBuffQueue.Instance.GetPlayerBuff(5003).leftRound);
        Assert.Contains("Item [Icon/Buff/5003]", InGame.Show());
        InGame.Do("click Monster_100004", "wait 1", "click Monster_100004", "wait 1");
        // Two hits of 5 are recorded over the three clicks after the handler was added, and after
        // them the buff is gone from the queue and the screen.
        Assert.Equal(new float[] { 5, 5 }, poison);
        Assert.Null(TCBuffQueue.Instance.GetPlayerBuff(5003));
        Assert.DoesNotContain("Icon/Buff/5003", InGame.Show());
    }

    [Fact]
    public void TheToadsBuffsShowOnItsCellAndTheirTipOpensOnHover()
    {
        InGame.Play(InGame.NewGame);
        InGame.Do("enter Monster_100300/Buff2", "wait 1");
        string screen = InGame.Show();
        // Indentation in the screen text shows nesting, so the two icons must sit under the toad's
        // Hp line in the order 5004, 5005.
        Assert.Contains("Hp \"40/40\"\n              Buff1 [Icon/Buff/5004]\n              Buff2 [Icon/Buff/5005]", screen);
        Assert.Contains("UIMonsterBuffTips []\n      Icon [Icon/Buff/5005]\n      Name \"Toad rage\"\n      Value \"Permanent\"\n      Desc \"When hurt it loses 0% defence and gains 0% attack and regen.\"", screen);
        // Moving onto the tip's own Buff1 switches the tip to that buff, and leaving it closes the
        // tip.
        InGame.Do("enter UIMonsterBuffTips/Buff1", "wait 1");
        Assert.Contains("Name \"Slimy skin\"", InGame.Show());
        InGame.Do("exit UIMonsterBuffTips/Buff1", "wait 1");
        Assert.DoesNotContain("UIMonsterBuffTips", InGame.Show());
    }

    /// <summary>
    /// Every script in Game.BuffScript has a row, and every row builds its script in level 1.
    /// </summary>
    [Fact]
    public void EveryBuffScriptHasARowAndEveryRowBuilds()
    {
        InGame.Play(InGame.NewGame);
        // Reads the private m_BuffConfigDict by reflection, so renaming that field breaks this
        // test.
        var rows = TCBuffManager.Instance.GetType().GetField("m_BuffConfigDict", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var configs = ((Dictionary<int, TCBuffConfig>)rows.GetValue(TCBuffManager.Instance)).Values.ToList();
        foreach (Type type in typeof(TCBuffScript).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(TCBuffScript))))
        {
            // A row whose script is X must match a class named TCXBuff.
            Assert.Contains(configs, c => "TC" + c.script + "Buff" == type.Name);
        }
        Assert.All(configs, c => Assert.NotNull(TCBuffManager.Instance.CreateBuffInstance(c.id)));
    }

    [Fact]
    public void ABuffEndsAfterItsRoundsAndAPermanentOneStays()
    {
        InGame.Play(InGame.NewGame);
        TCBuffInstance strength = AddToPlayer(5006);
        TCBuffInstance guard = AddToPlayer(2);
        // Attack starts at 10, which is what is left once 5006 ends, so 5006 adds 3.
        Assert.Equal(13, InGame.Player.properties.atk);
        var left = new List<int>();
        // leftRound is read before each run, so the list is 5,4,3,2,1, and the fifth run ends the
        // buff and takes its 3 attack back.
        for (int i = 0; i < 5; i++)
        {
            left.Add(strength.leftRound);
            TCBuffQueue.Instance.RunPlayerBuff();
        }
        Assert.Equal(new[] { 5, 4, 3, 2, 1 }, left);
        Assert.True(strength.invalid);
        Assert.Equal(10, InGame.Player.properties.atk);
        // The list is checked only after Update, which leaves guard as its only buff.
        TCBuffQueue.Instance.Update();
        Assert.Equal(new[] { guard }, TCBuffQueue.Instance.playerBuffList);
        // A leftRound of -1 stays the same through all five runs, which marks a buff that never
        // ends.
        Assert.Equal(-1, guard.leftRound);
    }

    [Fact]
    public void TheSameBuffReplacesTheOldAndSevenAreTheMost()
    {
        InGame.Play(InGame.NewGame);
        TCBuffInstance first = AddToPlayer(5006);
        TCBuffInstance second = AddToPlayer(5006);
        // The second 5006 takes the first one's place; attack is 13 and not 16, so the bonus is
        // not added twice.
        Assert.Same(second, TCBuffQueue.Instance.GetPlayerBuff(5006));
        TCBuffQueue.Instance.Update();
        Assert.Single(TCBuffQueue.Instance.playerBuffList);
        Assert.Equal(13, InGame.Player.properties.atk);
        // With these six the player has seven buffs, and an eighth is refused.
        foreach (int id in new[] { 1, 2, 3, 5, 6, 7 })
        {
            AddToPlayer(id);
        }
        Assert.False(TCBuffQueue.Instance.AddPlayerBuff(TCBuffManager.Instance.CreateBuffInstance(8), TCPlayerManager.Instance.player));
        TCMonster toad = InGame.Monster(100300);
        // The toad already has 5004 and 5005, so these five make seven; the eighth is not
        // attached, and the count stays at 7.
        foreach (int id in new[] { 1, 2, 3, 5, 6 })
        {
            AddToMonster(toad, id);
        }
        Assert.Null(AddToMonster(toad, 7).actor);
        Assert.Equal(7, TCBuffQueue.Instance.GetMonsterBuffList(toad).Count);
    }

    [Fact]
    public void RemovingAndClearingKeepBuffsThatCannotBeClearedUnlessForced()
    {
        InGame.Play(InGame.NewGame);
        TCBuffInstance poison = AddToPlayer(5003);
        TCBuffInstance set = AddToPlayer(1400);
        // A removal with false leaves 1400 in place, and the clear with false as its second
        // argument takes away only the poison.
        TCBuffQueue.Instance.RemovePlayerBuff(set, false);
        TCBuffQueue.Instance.ClearPlayerBuff(true, false);
        TCBuffQueue.Instance.Update();
        Assert.Equal(new[] { set }, TCBuffQueue.Instance.playerBuffList);
        TCBuffQueue.Instance.RemovePlayerBuff(set, true);
        TCBuffQueue.Instance.Update();
        Assert.Empty(TCBuffQueue.Instance.playerBuffList);

        TCMonster toad = InGame.Monster(100300);
        TCBuffInstance weak = AddToMonster(toad, 5001);
        // Clearing the toad takes off 5001 and 5004 but keeps 5005; killing the toad with two
        // clicks then empties its list.
        TCBuffQueue.Instance.ClearMonsterBuff(toad, false);
        TCBuffQueue.Instance.Update();
        Assert.Equal(new[] { 5005 }, TCBuffQueue.Instance.GetMonsterBuffList(toad).Select(b => b.config.id));
        InGame.Do("click Monster_100300", "wait 1", "click Monster_100300", "wait 1");
        Assert.False(toad.alive);
        Assert.Empty(TCBuffQueue.Instance.GetMonsterBuffList(toad));
    }

    [Fact]
    public void StatBuffsChangeThePropertiesAndGiveThemBackWhenTheyEnd()
    {
        InGame.Play(InGame.NewGame);
        var buffs = new[] { AddToPlayer(5006), AddToPlayer(5013), AddToPlayer(1409), AddToPlayer(1033), AddToPlayer(1439) };
        TCCombatProperty p = InGame.Player.properties;
        // Against the base of 10, 5, 10 and 100, the five buffs together give +6 attack, -1
        // defence, +7 regen and +20 hpMax, and hp rises with hpMax to 120.
        Assert.Equal(new[] { 16, 4, 17, 120 }, new[] { p.atk, p.def, p.regen, p.hpMax });
        Assert.Equal(120, InGame.Player.hp);
        foreach (TCBuffInstance buff in buffs)
        {
            // A forced removal of each buff gives every property back, and hp falls with hpMax
            // back to 100.
            TCBuffQueue.Instance.RemovePlayerBuff(buff, true);
        }
        p = InGame.Player.properties;
        Assert.Equal(new[] { 10, 5, 10, 100 }, new[] { p.atk, p.def, p.regen, p.hpMax });
        Assert.Equal(100, InGame.Player.hp);
        TCMonster beetle = InGame.Monster(100301);
        AddToMonster(beetle, 1012);
        Assert.Equal(4, beetle.combat.properties.def);
    }

    [Fact]
    public void PoisonHurtsItsHolderWhenItAttacksAndBurningWhenItIsHit()
    {
        InGame.Play(InGame.NewGame);
        TCMonster demon = InGame.Monster(100004);
        AddToMonster(demon, 1025);
        var hits = new List<float>();
        demon.combat.damageFixed += (ref float value, TCCommon.AttackType type, TCCombat enemy, TCItemInstance item, TCBuffInstance buff, out float damage) =>
        {
            damage = value;
            // Damage with no source buff is logged as -1, so the expected list shows both the
            // order of the hits and which ones came from a buff.
            hits.Add(buff == null ? -1 : value);
        };
        AddToMonster(demon, 5000);
        InGame.Do("click Monster_100004", "wait 1");
        Assert.Equal(new float[] { 5, -1, 6, 5 }, hits);
    }
}
