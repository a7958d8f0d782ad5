using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.BuffScript;
using Xunit;

/// <summary>
/// Level 3 from a save at level 3: its curse, the gear laird (102120), the charm laird (102121),
/// the envy laird (102053) with his six guards and their sceptre, the three brothers and the envy
/// twins, each played as its script says.
/// </summary>
[Collection("engine")]
public class LevelThreeTests
{
    static bool Has(TCMonster monster, int buffId)
    {
        return TCBuffQueue.Instance.GetMonsterBuff(monster, buffId) != null;
    }

    static int Envy(int id)
    {
        return ((TCJiHenZhiBuff)TCBuffQueue.Instance.GetMonsterBuff(InGame.Monster(id), 1237).buffScript).value;
    }

    static bool Says(string text)
    {
        InGame.Do("wait 1");
        return InGame.Show().Contains("Text \"" + text + "\"");
    }

    /// <summary>Clicks the monster until it falls, resting between clicks.</summary>
    static void Kill(int id)
    {
        for (int i = 0; i < 40 && InGame.Monster(id) != null && InGame.Monster(id).alive; i++)
        {
            InGame.Do("click Monster_" + id, "wait 4");
        }
    }

    static void PickUp()
    {
        for (int i = 0; i < 30 && UnityEngine.Player.Find("ThrowImage") != null; i++)
        {
            InGame.Do("enter ThrowImage", "wait 0.2");
        }
    }

    /// <summary>Clicks the monster until it falls, every few seconds, resting first when below half
    /// health, and picks up what it throws.</summary>
    static void Fight(int id, float wait)
    {
        for (int i = 0; i < 80 && InGame.Monster(id) != null && InGame.Monster(id).alive; i++)
        {
            if (InGame.Player.hp < InGame.Player.hpMax / 2)
            {
                InGame.Do("wait 15");
            }
            InGame.Do("click Monster_" + id, "wait " + wait);
        }
        InGame.Do("wait 2.5");
        PickUp();
    }

    /// <summary>Counts the hits the combat takes from now on.</summary>
    static List<TCCombat> Hits(TCCombat combat)
    {
        var hits = new List<TCCombat>();
        combat.damageFixed += (ref float value, TCCommon.AttackType type, TCCombat enemy, TCItemInstance item, TCBuffInstance buff, out float damage) =>
        {
            damage = value;
            hits.Add(enemy);
        };
        return hits;
    }

    static void KillTheBrothers()
    {
        Kill(102094);
        Kill(102091);
        Kill(102092);
        InGame.Do("wait 2");
    }

    [Fact]
    public void ASaveAtLevelThreeEntersItUnderItsCurse()
    {
        string save = HostRun.NewSave();
        File.WriteAllText(Path.Combine(save, "PlayerPrefs.txt"), HostRun.SaveAtLevelThree);
        HostRun run = HostRun.Play(save, "wait 30", "click BtnStartGame", "wait 10", "click level_3", "wait 30", "show");
        Assert.True(run.Clean, run.Log);
        Assert.Contains("Buff1 []\n          Effect [UI/Main/Effect/buff_1]\n          HotKey\n          Item [Icon/Buff/1243]", run.LastShow);
        foreach (int id in new[] { 102120, 102121, 102053, 102091, 102092, 102094 })
        {
            Assert.Contains("Monster_" + id, run.LastShow);
        }
    }

    [Fact]
    public void TheGearLairdAsksForTheWornWeaponAndGrowsWhenItIsKept()
    {
        InGame.PlayAtLevel(3);
        InGame.Do("click EasterEgg_102122", "wait 3");
        PickUp();
        InGame.Do("click BtnEquipTab", "wait 1", "rclick EquipBag/0", "wait 1");
        Assert.True(TCItemQueue.Instance.IsExists(TCItemQueue.ItemPosition.Weapon));
        TCMonster laird = InGame.Monster(102120);
        for (int i = 0; i < 8; i++)
        {
            InGame.Do("click Monster_102120", "wait 2");
        }
        Assert.True(Says("Give me your weapon."));
        for (int i = 0; i < 7; i++)
        {
            InGame.Do("click Monster_102120", "wait 2");
        }
        Assert.True(Says("You keep it? Then I grow stronger!"));
        Assert.True(Has(laird, 1211));
        Assert.Contains("Buff1 [Icon/Buff/1211]", InGame.Show());
    }

    /// <summary>
    /// Rounds of the hurt gear laird: none is asked of a player who wears nothing, a piece taken
    /// off in time is thanked for, and each kept piece swaps in the next of its three buffs, after
    /// which it asks no more; back at full health it starts over.
    /// </summary>
    [Fact]
    public void TheGearLairdThanksForAPieceTakenOffAndStopsAtItsThirdBuff()
    {
        InGame.PlayAtLevel(3);
        TCMonster laird = InGame.Monster(102120);
        laird.combat.SetHp(200);
        var ai = laird.GetAI<TCEnvyLairdAI_1>();
        void Rounds(int n)
        {
            for (int i = 0; i < n; i++)
            {
                ai.OnCombatAction(TCCombat.CombatAction.Round, laird.combat, null);
            }
            InGame.Do("wait 0.1");
        }
        Rounds(8);
        Assert.DoesNotContain("UITalkBubble", InGame.Show());
        TCItemInstance sword = TCItemManager.Instance.CreateItemInstance(4350);
        TCItemQueue.Instance.AddItemInstance(sword, TCItemQueue.ItemPosition.Bag);
        TCItemQueue.Instance.PutOnEquipment(sword);
        Rounds(8);
        Assert.True(Says("Give me your weapon."));
        TCItemQueue.Instance.UnloadEquipment(sword);
        Rounds(7);
        Assert.True(Says("Thank you."));
        Assert.Empty(TCBuffQueue.Instance.GetMonsterBuffList(laird));

        TCItemQueue.Instance.PutOnEquipment(sword);
        Rounds(15);
        Assert.Equal(new[] { 1211 }, TCBuffQueue.Instance.GetMonsterBuffList(laird).Select(b => b.config.id));
        Rounds(30);
        Assert.Equal(new[] { 1213 }, TCBuffQueue.Instance.GetMonsterBuffList(laird).Select(b => b.config.id));
        InGame.Do("wait 10");
        Rounds(8);
        Assert.DoesNotContain("UITalkBubble", InGame.Show());

        laird.combat.SetHp(laird.combat.hpMax);
        InGame.Do("wait 0.1");
        Assert.Empty(TCBuffQueue.Instance.GetMonsterBuffList(laird));
        laird.combat.SetHp(200);
        Rounds(8);
        Assert.True(Says("Give me your weapon."));
    }

    [Fact]
    public void TheCharmLairdEatsTheCharmLeftInTheBagWhenItFalls()
    {
        InGame.PlayAtLevel(3);
        InGame.Do("click EasterEgg_102123", "wait 3");
        PickUp();
        Assert.NotNull(TCItemQueue.Instance.GetItemInstanceByItemId(1055, TCItemQueue.ItemPosition.Bag));
        Assert.NotNull(TCBuffQueue.Instance.GetPlayerBuff(1200));
        Kill(102121);
        Assert.True(Says("That charm is mine now!"));
        Assert.Null(TCItemQueue.Instance.GetItemInstanceByItemId(1055, TCItemQueue.ItemPosition.Bag));
        Assert.Null(TCBuffQueue.Instance.GetPlayerBuff(1200));
    }

    /// <summary>
    /// With no charm in the bag the falling charm laird keeps quiet about its own envy (buff 1200)
    /// and, without it, takes it back from every other monster.
    /// </summary>
    [Fact]
    public void TheCharmLairdKeepsItsOwnEnvyOrTakesItBackFromTheOthers()
    {
        InGame.PlayAtLevel(3);
        TCMonster laird = InGame.Monster(102121);
        TCMonster other = InGame.Monster(102120);
        InGame.Do("click EasterEgg_102123", "wait 3");
        PickUp();
        InGame.Do("enter Bag", "rclick ItemBag/0", "exit Bag", "click Monster_102120", "wait 1");
        Assert.True(Has(other, 1200));
        TCBuffQueue.Instance.AddMonsterBuff(laird, TCBuffManager.Instance.CreateBuffInstance(1200));
        laird.GetAI<TCEnvyLairdAI_2>().OnMonsterDie();
        InGame.Do("wait 0.1");
        Assert.True(Says("I already have everything."));
        Assert.True(Has(other, 1200));

        TCBuffQueue.Instance.RemoveMonsterBuff(laird, 1200, true);
        InGame.Do("wait 8");
        laird.GetAI<TCEnvyLairdAI_2>().OnMonsterDie();
        InGame.Do("wait 0.1");
        Assert.True(Says("Give that back!"));
        Assert.False(Has(other, 1200));
    }

    [Fact]
    public void TheEnvyLairdCallsSixGuardsAndTheSceptreGivesTheBuffTheirCountNames()
    {
        InGame.PlayAtLevel(3);
        Kill(102053);
        InGame.Do("wait 10");
        int[] cells = { 102054, 102057, 102061, 102064, 102067, 102073 };
        for (int i = 0; i < 6; i++)
        {
            TCActor guard = TCChapterManager.Instance.curChapter.curLevel.GetCell(cells[i]).actor;
            Assert.Equal(102103 + i, guard.config.id);
            Assert.True(Has((TCMonster)guard, 1223));
        }
        Assert.True(InGame.Monster(102053).feignDeath);
        Assert.NotNull(TCItemQueue.Instance.GetItemInstanceByItemId(1056, TCItemQueue.ItemPosition.Bag));
        Assert.NotNull(TCItemQueue.Instance.GetItemInstanceByItemId(1057, TCItemQueue.ItemPosition.Bag));

        Kill(102103);
        int slot = TCItemQueue.Instance.GetItemInstanceByItemId(1056, TCItemQueue.ItemPosition.Bag).index;
        InGame.Do("enter Bag", "rclick ItemBag/" + slot, "exit Bag", "click Monster_102104", "wait 1");
        Assert.True(Has(InGame.Monster(102104), 1232));
        Assert.True(Says("I will guard the laird."));
        for (int id = 102104; id <= 102108; id++)
        {
            Kill(id);
        }
        InGame.Do("wait 3");
        Assert.Null(InGame.Monster(102053));
        Assert.Null(TCItemQueue.Instance.GetItemInstanceByItemId(1057, TCItemQueue.ItemPosition.Bag));
    }

    /// <summary>Hits the envy laird until he calms below 70%.</summary>
    static void Calm(TCMonster laird)
    {
        for (int i = 0; i < 10 && laird.hp > laird.combat.hpMax * 0.7f; i++)
        {
            InGame.Do("click Monster_102053", "wait 4");
        }
        InGame.Do("wait 0.1");
    }

    /// <summary>
    /// Below 70% the envy laird calms (1224) and names one guard his slayer; each guard that falls
    /// while he stands raises his rage one step (1225, 1226). Brought down while guards stand and
    /// revived with a feather, he starts again from the first step.
    /// </summary>
    [Fact]
    public void GuardsFallingBeforeTheEnvyLairdRaiseHisRage()
    {
        InGame.PlayAtLevel(3);
        TCMonster laird = InGame.Monster(102053);
        Calm(laird);
        Assert.True(Has(laird, 1224));
        Assert.Single(Enumerable.Range(102103, 6), id => InGame.Monster(id).GetAI<TCEnvyLaird3_MonsterAI>().slayer);
        Kill(102103);
        Assert.Equal(new[] { 1225 }, TCBuffQueue.Instance.GetMonsterBuffList(laird).Select(b => b.config.id));
        Kill(102104);
        Assert.Equal(new[] { 1226 }, TCBuffQueue.Instance.GetMonsterBuffList(laird).Select(b => b.config.id));
        Fight(102053, 4);
        TCItemQueue.Instance.AddItemInstance(TCItemManager.Instance.CreateItemInstance(4059), TCItemQueue.ItemPosition.Bag);
        int slot = TCItemQueue.Instance.GetItemInstanceByItemId(4059, TCItemQueue.ItemPosition.Bag).index;
        InGame.Do("enter Bag", "rclick ItemBag/" + slot, "exit Bag", "click Monster_102053", "wait 1");
        Assert.True(laird.alive);
        Calm(laird);
        Kill(102103);
        Assert.Equal(new[] { 1225 }, TCBuffQueue.Instance.GetMonsterBuffList(laird).Select(b => b.config.id));
    }

    [Fact]
    public void TheBrothersShareHitsJoinInAndFallTogether()
    {
        InGame.PlayAtLevel(3);
        List<TCCombat> onPlayer = Hits(InGame.Player);
        InGame.Do("click Monster_102092", "wait 1");
        Assert.Equal(100 - InGame.Monster(102092).hp, 100 - InGame.Monster(102091).hp);
        Assert.InRange(InGame.Monster(102091).hp, 1, 99);
        Assert.Equal(new TCCombat[] { InGame.Monster(102092).combat }, onPlayer);

        onPlayer.Clear();
        InGame.Do("click Monster_102091", "wait 1");
        Assert.Equal(new[] { 102091, 102092, 102094 }, onPlayer.Select(c => ((TCCombatMonster)c).monster.config.id).OrderBy(id => id));
        Assert.Equal(100, InGame.Monster(102094).hp);

        KillTheBrothers();
        Assert.All(new[] { 102091, 102092, 102094 }, id => Assert.Null(InGame.Monster(id)));
        foreach (int id in new[] { 102095, 102096 })
        {
            Assert.Equal(TCActor.ActorStatus.Unlock, InGame.Monster(id).status);
            Assert.Equal(0, Envy(id));
        }
        Assert.Contains("Buff1 [Icon/Buff/1237]", InGame.Show().Substring(InGame.Show().IndexOf("Monster_102095")));
    }

    /// <summary>
    /// A new player clears the level, the brothers, the lairds and the guards, to level 3 and
    /// spends the points and the gold on defence. Taking one twin's food twice makes that twin
    /// envious enough to let its partner fall; then it falls itself, and the next level follows.
    /// </summary>
    [Fact]
    public void ANewPlayerClearsTheLevelAndBeatsTheTwinsThroughTheirEnvy()
    {
        InGame.PlayAtLevel(3);
        foreach (int id in new[] { 102094, 102091, 102092, 102121, 102120, 102053, 102103, 102104, 102105, 102106, 102107, 102108 })
        {
            Fight(id, 1);
        }
        InGame.Do("click Store_102022", "wait 2", "click Store_102022", "wait 2", "click Store_102022", "wait 15");
        for (int i = 0; i < 10 && InGame.Player.attributePoint.leftPoint > 0; i++)
        {
            InGame.Do("click BtnDefAdd", "wait 0.5");
        }
        Assert.Contains("Level \"3\"", InGame.Show());

        TCMonster first = InGame.Monster(102095);
        for (int i = 0; i < 12 && Envy(102095) < 10; i++)
        {
            InGame.Do("click Monster_102096", "wait 1");
            if (TCActorManager.Instance.GetActorByConfigId(102109) != null)
            {
                Assert.Equal(new[] { 102111, 102112, 102109, 102110 }, new[] { 102097, 102098, 102099, 102100 }.Select(c => TCChapterManager.Instance.curChapter.curLevel.GetCell(c).actor.config.id));
                InGame.Do("click EasterEgg_102109", "wait 0.5", "click EasterEgg_102110", "wait 0.5");
            }
        }
        Assert.Equal(new[] { 10, 0 }, new[] { Envy(102095), Envy(102096) });
        Assert.Equal(new[] { 290f, 11f }, new[] { first.combat.hpMax, first.combat.properties.atk });

        Fight(102096, 1);
        Assert.True(InGame.Monster(102096).feignDeath);
        Assert.NotNull(TCItemQueue.Instance.GetItemInstanceByItemId(1058, TCItemQueue.ItemPosition.Bag));
        Fight(102095, 3);
        InGame.Do("wait 10");
        Assert.Null(TCItemQueue.Instance.GetItemInstanceByItemId(1058, TCItemQueue.ItemPosition.Bag));
        Assert.Null(InGame.Monster(102095));
        Assert.Null(InGame.Monster(102096));
        Assert.Contains("UIStatisticsWnd", InGame.Show());

        InGame.Do("click BtnNextLevel", "wait 30", "click UILoading", "wait 5");
        Assert.Equal(4, TCChapterManager.Instance.curChapter.curLevel.id);
        Assert.Contains("Monster_103117", InGame.Show());
    }

    /// <summary>
    /// A twin with little envy joins the attack on the player, one with more than 15 strikes its
    /// partner instead, and one under 10 raises its fallen partner once it is below 70%. Envy
    /// adds 5 max hp and 1 attack, defence and regen a point, and goes back to nothing.
    /// </summary>
    [Fact]
    public void EnvyDecidesWhetherATwinHelpsStrikesOrRaisesItsPartner()
    {
        InGame.PlayAtLevel(3);
        KillTheBrothers();
        TCMonster first = InGame.Monster(102095);
        TCMonster second = InGame.Monster(102096);
        List<TCCombat> onPlayer = Hits(InGame.Player);
        InGame.Do("click Monster_102096", "wait 1");
        Assert.Equal(new TCCombat[] { first.combat, second.combat }, onPlayer);
        Assert.True(Says("Let us beat the stranger together."));
        InGame.Do("wait 8");

        var envy = (TCJiHenZhiBuff)TCBuffQueue.Instance.GetMonsterBuff(first, 1237).buffScript;
        envy.AddValue(16);
        Assert.Equal(new[] { 320, 17, 21, 16 }, new[] { first.combat.properties.hpMax, first.combat.properties.atk, first.combat.properties.def, first.combat.properties.regen });
        onPlayer.Clear();
        List<TCCombat> onSecond = Hits(second.combat);
        InGame.Do("click Monster_102096", "wait 1");
        Assert.Equal(new TCCombat[] { second.combat }, onPlayer);
        Assert.Equal(new TCCombat[] { InGame.Player, first.combat }, onSecond);
        Assert.True(Says("Why do they always look at you?"));

        envy.ReduceValue(20);
        Assert.Equal(0, envy.value);
        Assert.Equal(240, first.combat.properties.hpMax);
        Kill(102096);
        first.combat.SetHp(90);
        InGame.Do("click Monster_102095", "wait 1");
        Assert.True(second.alive);
        Assert.True(Says("Get up. I am not done with you."));
    }

    /// <summary>
    /// The 5% bands of the pair's total hp call food and feed it in turn; a twin brought down by
    /// the click that reaches a feeding band feeds nobody, and its partner eats when it is clicked.
    /// </summary>
    [Fact]
    public void ATwinFallingToTheClickThatFeedsLeavesThePartnersFoodToItsOwnClick()
    {
        InGame.PlayAtLevel(3);
        KillTheBrothers();
        TCMonster first = InGame.Monster(102095);
        foreach (int hp in new[] { 204, 180, 156, 132, 108, 84, 60 })
        {
            first.combat.SetHp(hp);
            first.GetAI<TCEnvyBossAI>().OnActorAction(first, TCActor.ActionType.Click);
        }
        Assert.All(new[] { 102109, 102110, 102111, 102112 }, id => Assert.NotNull(TCActorManager.Instance.GetActorByConfigId(id)));
        first.combat.SetHp(1);
        InGame.Do("click Monster_102095", "wait 1");
        Assert.False(first.alive);
        Assert.Null(TCActorManager.Instance.GetActorByConfigId(102109));
        Assert.NotNull(TCActorManager.Instance.GetActorByConfigId(102111));
        InGame.Do("click Monster_102096", "wait 1");
        Assert.Null(TCActorManager.Instance.GetActorByConfigId(102111));
        Assert.Equal(0, Envy(102096));
        Assert.False(first.alive);
    }
}
