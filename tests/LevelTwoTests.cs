using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Level 2 from a save at level 2: the curse on entering, the glutton and its foods, the witch and
/// her herbs, the chicken farmer and his chickens, the merchant and his phantasms, the two cooks
/// and their soup.
/// </summary>
[Collection("engine")]
public class LevelTwoTests
{
    static List<int> Buffs(TCMonster monster)
    {
        return TCBuffQueue.Instance.GetMonsterBuffList(monster).Where(b => !b.invalid).Select(b => b.config.id).ToList();
    }

    /// <summary>Clicks the monster, with the player healed before each click, until its hp is at most the fraction.</summary>
    static void HitDownTo(int id, float fraction)
    {
        TCMonster monster = InGame.Monster(id);
        for (int i = 0; i < 30 && monster.alive && monster.combat.hp > monster.combat.hpMax * fraction; i++)
        {
            InGame.Player.SetHp(InGame.Player.hpMax);
            InGame.Do("click Monster_" + id, "wait 0.5");
        }
    }

    static void Kill(params int[] ids)
    {
        foreach (int id in ids)
        {
            HitDownTo(id, 0);
        }
        InGame.Do("wait 1");
    }

    /// <summary>Puts the item in the bag and uses it on the named cell, as a right click on its bag slot and a click on the cell.</summary>
    static void Use(int itemId, string cell)
    {
        TCItemQueue.Instance.AddItemInstance(TCItemManager.Instance.CreateItemInstance(itemId), TCItemQueue.ItemPosition.Bag);
        InGame.Do("wait 0.5", "enter ItemBag/0", "rclick ItemBag/0", "exit ItemBag/0", "wait 0.5", "click " + cell, "wait 1");
    }

    [Fact]
    public void EnteringLevelTwoPutsItsCurseOnThePlayer()
    {
        InGame.PlayAtLevel(2);
        Assert.NotNull(TCBuffQueue.Instance.GetPlayerBuff(1037));
        Assert.Contains("Buff1 []\n          Effect [UI/Main/Effect/buff_1]\n          HotKey\n          Item [Icon/Buff/1037]", InGame.Show());
    }

    /// <summary>
    /// The cooks felled, the glutton opens. Below 90% its three foods appear;
    /// the mushroom taken away, it eats the chicken below 80%; below 60% new foods appear and,
    /// mushroom and chicken taken, it eats the soup below 50%, which after the chicken gives the
    /// soup-and-chicken buff in place of the chicken's.
    /// </summary>
    [Fact]
    public void TheGluttonEatsTheFoodLeftToItAndItsBuffsChange()
    {
        InGame.PlayAtLevel(2);
        TCMonster boss = InGame.Monster(101100);
        Kill(101071, 101077);

        HitDownTo(101100, 0.9f);
        InGame.Do("wait 0.5");
        string screen = InGame.Show();
        Assert.Contains("Text \"Time to eat.\"", screen);
        foreach (string food in new[] { "EasterEgg_101089", "EasterEgg_101090", "EasterEgg_101091" })
        {
            Assert.Contains(food, screen);
        }
        InGame.Do("click EasterEgg_101091", "wait 0.5", "click Monster_101100", "wait 0.5");
        Assert.True(boss.combat.hp < boss.combat.hpMax * 0.8f);
        Assert.Equal(new[] { 1028 }, Buffs(boss));
        Assert.Null(TCActorManager.Instance.GetActorByConfigId(101089));

        HitDownTo(101100, 0.6f);
        InGame.Do("wait 0.5", "click EasterEgg_101091", "wait 0.5", "click EasterEgg_101090", "wait 0.5", "click Monster_101100", "wait 8");
        Assert.True(boss.combat.hp < boss.combat.hpMax * 0.5f);
        Assert.Equal(new[] { 1031 }, Buffs(boss));
        Assert.Contains("Text \"Soup and chicken. A fine meal!\"", InGame.Show());
    }

    /// <summary>
    /// The cheap wine's death wakes the witch, who leaves a poison slime in its cell. Below 70% she
    /// casts her first spell: a herb of another spell angers her, the bitter herb ends it.
    /// </summary>
    [Fact]
    public void TheWitchsSpellEndsWithItsOwnHerb()
    {
        InGame.PlayAtLevel(2);
        Kill(101037);
        Assert.Contains("Monster_101092", InGame.Show());
        Assert.Same(InGame.Monster(101092).cell, TCChapterManager.Instance.curChapter.curLevel.GetCell(101037));
        TCMonster witch = InGame.Monster(101055);
        HitDownTo(101055, 0.7f);
        InGame.Do("wait 0.5");
        Assert.Equal(new[] { 1032 }, Buffs(witch));

        Use(1025, "Monster_101055");
        Assert.Equal(new[] { 1032, 1035 }, Buffs(witch));
        InGame.Do("wait 8");
        Assert.Contains("Text \"That is not the cure!\"", InGame.Show());
        Use(1023, "Monster_101055");
        Assert.Equal(new[] { 1035 }, Buffs(witch));
        Assert.Null(TCItemQueue.Instance.GetItemInstanceByItemId(1023, TCItemQueue.ItemPosition.Bag));
    }

    /// <summary>
    /// The potatoes' deaths open the chicken farmer. Below 60% he fills their cells with four
    /// chickens and the coop with an empty carrot; a hit on one chicken then brings the other three
    /// and the farmer down on the player.
    /// </summary>
    [Fact]
    public void TheChickenFarmersChickensStrikeBackTogether()
    {
        InGame.PlayAtLevel(2);
        Kill(101041, 101042, 101047, 101049);
        HitDownTo(101040, 0.6f);
        InGame.Do("wait 0.5");
        TCLevel level = TCChapterManager.Instance.curChapter.curLevel;
        Assert.Equal(new[] { 101084, 101085, 101086, 101087 }, new[] { 101041, 101042, 101047, 101049 }.Select(id => level.GetCell(id).actor.config.id));
        Assert.Equal(101088, level.GetCell(101048).actor.config.id);
        Assert.Contains("Text \"My chickens will protect me.\"", InGame.Show());

        var strikers = new List<int>();
        InGame.Player.damageFixed += (ref float value, TCCommon.AttackType type, TCCombat enemy, TCItemInstance item, TCBuffInstance buff, out float damage) =>
        {
            damage = 0;
            strikers.Add(((TCCombatMonster)enemy).monster.config.id);
        };
        InGame.Do("click Monster_101084", "wait 0.1");
        strikers.Sort();
        Assert.Equal(new[] { 101040, 101084, 101085, 101086, 101087 }, strikers);
        Assert.Contains("Monster_101085 [Icon/Actor/background]\n              BorderBg [Icon/Actor/monster_Attack_Player]", InGame.Show());
    }

    /// <summary>
    /// The peddlers' deaths open the merchant. Felled, he rises in one of the five cells and
    /// copies of himself fill the other four; killing a copy clears them and brings him back to
    /// his own cell.
    /// </summary>
    [Fact]
    public void TheMerchantRisesAmongHisPhantasms()
    {
        InGame.PlayAtLevel(2);
        Kill(101061, 101063, 101065, 101068);
        Kill(101060);
        InGame.Do("wait 3");
        string screen = InGame.Show();
        Assert.Equal(4, screen.Split("Monster_p_101060 [").Length - 1);
        Assert.Contains("Text \"Which one of us is real?\"", screen);
        TCLevel level = TCChapterManager.Instance.curChapter.curLevel;
        TCCell[] cells = new[] { 101060, 101061, 101063, 101065, 101068 }.Select(id => level.GetCell(id)).ToArray();
        TCMonster merchant = InGame.Monster(101060);
        Assert.Contains(merchant.cell, cells);
        Assert.Equal(4, cells.Count(c => c.actor != null && c.actor.phantasm));

        TCMonster copy = (TCMonster)cells.First(c => c.actor != merchant).actor;
        copy.combat.Hurt(copy.combat.hp * 10, TCCommon.AttackType.Pure, InGame.Player);
        InGame.Do("wait 1");
        Assert.Same(cells[0], merchant.cell);
        Assert.True(merchant.alive);
        Assert.Equal(0, cells.Count(c => c.actor != null && c.actor.phantasm));
        Assert.Contains("Text \"I am back.\"", InGame.Show());

        Kill(101060);
        InGame.Do("wait 3");
        Kill(101060);
        Assert.Null(InGame.Monster(101060));
        Assert.Equal(0, cells.Count(c => c.actor != null));
    }

    /// <summary>
    /// The ladle serves the soup, which pays; a felled cook stays on the board until the other
    /// falls, then both die and the glutton opens.
    /// </summary>
    [Fact]
    public void TheSoupIsServedWithTheLadleAndTheCooksFallTogether()
    {
        InGame.PlayAtLevel(2);
        Use(4300, "EasterEgg_101070");
        Assert.Null(TCActorManager.Instance.GetActorByConfigId(101070));
        Assert.Equal(3, InGame.Show().Split("ThrowImage \"10\"").Length - 1);

        Kill(101071);
        Assert.False(InGame.Monster(101071).alive);
        Assert.Contains("Monster_101071", InGame.Show());
        Assert.Equal(TCActor.ActorStatus.Lock, InGame.Monster(101100).status);
        Kill(101077);
        InGame.Do("wait 5");
        Assert.Null(InGame.Monster(101071));
        Assert.DoesNotContain("Monster_101071", InGame.Show());
        Assert.Equal(TCActor.ActorStatus.Unlock, InGame.Monster(101100).status);
    }

    /// <summary>Sets the monster's hp to the fraction, then the player hits it for one point.</summary>
    static void Bite(TCMonster monster, float fraction)
    {
        monster.combat.SetHp(monster.combat.hpMax * fraction);
        monster.combat.Hurt(1, TCCommon.AttackType.Pure, InGame.Player);
        InGame.Do("wait 0.1");
    }

    static void FullHp(TCMonster monster)
    {
        monster.combat.SetHp(monster.combat.hpMax);
        InGame.Do("wait 0.1");
    }

    static void TakeFood(params int[] ids)
    {
        foreach (int id in ids)
        {
            ((TCEasterEgg)TCActorManager.Instance.GetActorByConfigId(id)).TriggerEasterEgg();
        }
    }

    /// <summary>
    /// The glutton eats the first food left, mushroom before chicken before soup; the buff depends
    /// on the meal before. With nothing eaten twice it is stunned; the third phase comes only
    /// after exactly one meal; back at full hp it starts over with its foods and buffs gone.
    /// </summary>
    [Fact]
    public void TheGluttonsMealsAndPhasesFollowItsScript()
    {
        InGame.PlayAtLevel(2);
        Kill(101071, 101077);
        TCMonster boss = InGame.Monster(101100);
        Bite(boss, 0.9f);
        TakeFood(101089, 101090, 101091);
        Bite(boss, 0.8f);
        Bite(boss, 0.6f);
        TakeFood(101089, 101090, 101091);
        Bite(boss, 0.5f);
        Assert.Equal(new[] { 1008 }, Buffs(boss));
        Bite(boss, 0.3f);
        Assert.Null(TCActorManager.Instance.GetActorByConfigId(101091));

        FullHp(boss);
        Assert.Empty(Buffs(boss));
        Bite(boss, 0.9f);
        Bite(boss, 0.8f);
        Assert.Equal(new[] { 1027 }, Buffs(boss));
        Assert.Null(TCActorManager.Instance.GetActorByConfigId(101090));
        Bite(boss, 0.6f);
        Bite(boss, 0.5f);
        Assert.Equal(new[] { 1011 }, Buffs(boss));
        Bite(boss, 0.3f);
        Assert.Null(TCActorManager.Instance.GetActorByConfigId(101091));

        FullHp(boss);
        Bite(boss, 0.9f);
        Assert.NotNull(TCActorManager.Instance.GetActorByConfigId(101091));
        FullHp(boss);
        Assert.Null(TCActorManager.Instance.GetActorByConfigId(101091));
        Bite(boss, 0.9f);
        TakeFood(101089, 101090, 101091);
        Bite(boss, 0.8f);
        Bite(boss, 0.6f);
        TakeFood(101090, 101091);
        Bite(boss, 0.5f);
        Assert.Equal(new[] { 1010 }, Buffs(boss));
        Bite(boss, 0.3f);
        TakeFood(101091);
        Bite(boss, 0.2f);
        Assert.Equal(new[] { 1031 }, Buffs(boss));
    }

    /// <summary>
    /// Each spell of the witch replaces the one before; back at full hp she drops them and leaves
    /// a new slime only when hers is dead. A herb does nothing to another monster and stays in
    /// the bag.
    /// </summary>
    [Fact]
    public void TheWitchsSpellsReplaceEachOtherAndStartOverAtFullHp()
    {
        InGame.PlayAtLevel(2);
        Kill(101037);
        TCMonster witch = InGame.Monster(101055);
        TCMonster slime = InGame.Monster(101092);
        var spells = new List<int>();
        foreach (float hp in new[] { 0.7f, 0.5f, 0.2f })
        {
            Bite(witch, hp);
            spells.AddRange(Buffs(witch));
        }
        Assert.Equal(new[] { 1032, 1033, 1034 }, spells);
        FullHp(witch);
        Assert.Empty(Buffs(witch));
        Assert.Same(slime, InGame.Monster(101092));

        Use(1023, "Monster_101092");
        Assert.NotNull(TCItemQueue.Instance.GetItemInstanceByItemId(1023, TCItemQueue.ItemPosition.Bag));
        Assert.Contains("Text \"This does nothing to me.\"", InGame.Show());

        TCItemQueue.Instance.OnCancelUseItem();
        Kill(101092);
        Bite(witch, 0.7f);
        FullHp(witch);
        Assert.NotSame(slime, InGame.Monster(101092));
        Assert.Same(InGame.Monster(101092).cell, TCChapterManager.Instance.curChapter.curLevel.GetCell(101037));
    }

    /// <summary>
    /// Back at full hp the farmer drops his chicken AI; below 60% again he fills only the cells
    /// whose chickens died, and once the carrot has been filled his chickens guard the coop.
    /// </summary>
    [Fact]
    public void TheFarmerCallsAgainIntoEmptyCellsAndTheFilledCarrotGuardsHisChickens()
    {
        InGame.PlayAtLevel(2);
        Kill(101041, 101042, 101047, 101049);
        TCMonster farmer = InGame.Monster(101040);
        Bite(farmer, 0.6f);
        Assert.Equal(2, farmer.ais.Count);
        TCMonster kept = InGame.Monster(101084);
        Kill(101085);
        Use(4301, "EasterEgg_101088");
        Assert.Equal(TCActor.ActorStatus.Finish, TCActorManager.Instance.GetActorByConfigId(101088).status);

        FullHp(farmer);
        Assert.Single(farmer.ais);
        Bite(farmer, 0.6f);
        Assert.Same(kept, InGame.Monster(101084));
        Assert.True(InGame.Monster(101085).alive);
        foreach (int id in new[] { 101084, 101085, 101086, 101087 })
        {
            Assert.Contains(1007, Buffs(InGame.Monster(id)));
        }
    }
}
