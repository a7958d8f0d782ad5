/*
 * Drives level 1 fights through InGame, which resets the game in this process and runs host
 * commands there, and checks both the game objects and the text that show prints. Helpers read
 * that text with regular expressions to count loot images and read HUD bars, click a monster until
 * it dies, and enter each thrown image until none is left. Every test starts from InGame.NewGame
 * on a fresh level 1. The last four tests call the combat and attribute methods directly and use
 * waits only to let the game react.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Fights in level 1: the rat (100150) and the wolf (100151) are weak enough for a new player and
/// together give the experience of level 2; the ogre (100152) kills it.
/// </summary>
[Collection("engine")]
public class FightTests
{
    /// <summary>
    /// Counts nodes named ThrowImage, one per line that starts with that name after its
    /// indentation. The word boundary keeps longer names that begin with ThrowImage out of the
    /// count, and a screen with none gives 0.
    /// </summary>
    static int ThrownImages(string screen)
    {
        return Regex.Matches(screen, "\n *ThrowImage\\b").Count;
    }

    /// <summary>The text of a bar of the HUD's player status (Exp, Hp, Sta, Atk, Def, Regen).</summary>
    static string Bar(string screen, string name)
    {
        // Matches a line indented exactly eight spaces that holds only the bar's name, skips the
        // next line whatever it holds, and takes the quoted Text at ten spaces on the line after.
        // For an Hp bar whose Text reads "74 / 100" it returns 74 / 100. Without a match it
        // returns an empty string, and name goes into the pattern as is.
        return Regex.Match(screen, "\n {8}" + name + "\n.*\n {10}Text \"([^\"]*)\"").Groups[1].Value;
    }

    /// <summary>Clicks the monster until it dies; returns what the screen shows once its loot has landed.</summary>
    static string Kill(int id)
    {
        // The monster is looked up once by its config id, and its alive flag is read on each pass,
        // so the loop clicks one second apart until the kill lands.
        TCMonster monster = InGame.Monster(id);
        while (monster.alive)
        {
            InGame.Do("click Monster_" + id, "wait 1");
        }
        // Two more seconds let the loot images land before the screen is read.
        InGame.Do("wait 2");
        return InGame.Show();
    }

    /// <summary>
    /// Enters the thrown images one at a time, each after the last has flown to the HUD, then waits
    /// for the experience bar to fill.
    /// </summary>
    static void PickUp()
    {
        // The screen is shown again on every pass, so the loop ends once no ThrowImage is left.
        // Entering one image per pass, 2.5 seconds apart, lets each fly to the HUD before the next
        // is entered.
        while (ThrownImages(InGame.Show()) > 0)
        {
            InGame.Do("enter ThrowImage", "wait 2.5");
        }
        // Callers read Exp right after, so this wait lets the experience bar finish filling.
        InGame.Do("wait 3");
    }

    [Fact]
    public void ClicksFightAMonsterWhoseLootRaisesGoldExperienceAndLevel()
    {
        InGame.Play(InGame.NewGame);
        // One click on the wolf, whose bar shows 60 hp, hits both sides. The wolf is left between
        // 1 and 59 and the player below 100, and both bars show hp with its fraction dropped.
        InGame.Do("click Monster_100151", "wait 0.5");
        string screen = InGame.Show();
        Assert.InRange(InGame.Monster(100151).hp, 1, 59);
        Assert.Contains("Hp \"" + (int)InGame.Monster(100151).hp + "/60\"", screen);
        Assert.InRange(InGame.Player.hp, 1, 99);
        Assert.Equal((int)InGame.Player.hp + " / 100", Bar(screen, "Hp"));

        screen = Kill(100151);
        // The wolf throws two images, one showing 50 and one 100.
        Assert.Equal(2, Regex.Matches(screen, "ThrowImage \"50\"|ThrowImage \"100\"").Count);
        PickUp();
        screen = InGame.Show();
        // The wolf's 50 gold and 100 experience fill the bar to 100 / 100 but leave the player at
        // level 1, since level 1 needs more than 100.
        Assert.Contains("Gold \"50\"", screen);
        Assert.Equal("100 / 100", Bar(screen, "Exp"));
        Assert.Contains("Level \"1\"", screen);

        Kill(100150);
        PickUp();
        screen = InGame.Show();
        // The rat's loot brings gold to 100 and passes the need, so the player reaches level 2
        // with five attribute points and hp filled to the new 120.
        Assert.Contains("Gold \"100\"", screen);
        Assert.Contains("Level \"2\"", screen);
        Assert.Contains("AttrPoint \"5\"", screen);
        Assert.Equal("120 / 120", Bar(screen, "Hp"));
        Assert.Equal(0, ThrownImages(screen));
    }

    [Fact]
    public void EachPopUpOfAKillIsReachedByEnterBeforeAnyFades()
    {
        InGame.Play(InGame.NewGame);
        string screen = Kill(100006);
        // Monster 100006 throws four images.
        Assert.Equal(4, ThrownImages(screen));
        // Only images labelled with a number add to the sum.
        int thrown = Regex.Matches(screen, "ThrowImage \"(\\d+)\"").Sum(m => int.Parse(m.Groups[1].Value));
        // All four enters come back to back with no wait between, so each image must still be
        // there to enter. The final wait then lets gold and experience settle.
        InGame.Do("enter ThrowImage", "enter ThrowImage", "enter ThrowImage", "enter ThrowImage", "wait 4");
        screen = InGame.Show();
        int gold = int.Parse(Regex.Match(screen, "Gold \"(\\d+)\"").Groups[1].Value);
        // Every number thrown must end as gold or as current experience, which is the part of the
        // Exp bar before the first space.
        Assert.Equal(thrown, gold + int.Parse(Bar(screen, "Exp").Split(' ')[0]));
        Assert.Contains("Item [Icon/Item/2001]", screen);
    }

    [Fact]
    public void AttributeButtonsSpendPointsAndTheResetGivesThemBackForGold()
    {
        InGame.Play(InGame.NewGame);
        // The rat and the wolf together bring level 2 and its five points.
        Kill(100150);
        PickUp();
        Kill(100151);
        PickUp();
        // One click adds one point to attack. Holding the defence button down for a second spends
        // the other four, so attack shows 13(+1) and defence 10(+4).
        InGame.Do("click BtnAtkAdd", "down BtnDefAdd", "wait 1", "up BtnDefAdd", "wait 3");
        string screen = InGame.Show();
        Assert.Equal("13(+1)", Bar(screen, "Atk"));
        Assert.Equal("10(+4)", Bar(screen, "Def"));
        Assert.Contains("AttrPoint \"0\"", screen);

        // The reset asks first and names its price of 50 gold; cancelling closes the window and
        // changes nothing.
        InGame.Do("click BtnResetAttrPoint", "wait 1");
        Assert.Contains("UIConfirmWnd []\n        Text \"Reset attribute points for [50] gold?\"", InGame.Show());
        InGame.Do("click BtnCancel", "wait 1");
        screen = InGame.Show();
        Assert.DoesNotContain("UIConfirmWnd", screen);
        Assert.Contains("AttrPoint \"0\"", screen);
        Assert.Contains("Gold \"100\"", screen);

        // Confirming takes the 50 gold and gives all five points back, so attack and defence
        // return to 12(+0) and 6(+0).
        InGame.Do("click BtnResetAttrPoint", "wait 1", "click BtnOK", "wait 3");
        screen = InGame.Show();
        Assert.Contains("AttrPoint \"5\"", screen);
        Assert.Contains("Gold \"50\"", screen);
        Assert.Equal("12(+0)", Bar(screen, "Atk"));
        Assert.Equal("6(+0)", Bar(screen, "Def"));
    }

    [Fact]
    public void TheTooStrongMonsterKillsThePlayerWhoRevivesWithFullHp()
    {
        InGame.Play(InGame.NewGame);
        // The loop ends only when the player dies, and the ogre survives it all.
        while (InGame.Player.alive)
        {
            InGame.Do("click Monster_100152", "wait 0.5");
        }
        Assert.True(InGame.Monster(100152).alive);
        string screen = InGame.Show();
        Assert.Contains("UIPlayerDieWnd", screen);
        Assert.Equal("0 / 100", Bar(screen, "Hp"));

        // A dead player's click does nothing, so the rat keeps its full 30 hp.
        InGame.Do("click Monster_100150", "wait 1");
        Assert.Equal(30, InGame.Monster(100150).hp);
        Assert.Contains("Hp \"30/30\"", InGame.Show());

        // Waiting regenForDeathTime plus five seconds revives the player with full hp, closes the
        // death window and counts one death.
        InGame.Do("wait " + (InGame.Player.regenForDeathTime + 5));
        screen = InGame.Show();
        Assert.DoesNotContain("UIPlayerDieWnd", screen);
        Assert.Equal("100 / 100", Bar(screen, "Hp"));
        Assert.Equal(1, InGame.Player.deathTimes);
    }

    /// <summary>
    /// A physical hit deals (0.6 × the attacker's level + 13) × (1 + (atk - def) / (atk + def)),
    /// give or take a tenth, and drops the fraction; a pure hit deals its value.
    /// </summary>
    [Fact]
    public void DamageGrowsWithAttackOverDefenceAndWithTheAttackersLevel()
    {
        InGame.Play(InGame.NewGame);
        TCCombatMonster ogre = InGame.Monster(100152).combat;
        float hp = ogre.hp;
        // The attack value equals the ogre's defence, so the factor is 1 + 0 = 1, and the player's
        // level 1 gives 0.6 × 1 + 13 = 13.6. A tenth either way gives 12.24 to 14.96, dropped to
        // 12 to 14.
        ogre.Hurt(ogre.def, TCCommon.AttackType.Physics, InGame.Player);
        Assert.InRange(hp - ogre.hp, 12, 14);
        hp = ogre.hp;
        // At a hundred times the defence the factor is 1 + 99/101 ≈ 1.98, so 13.6 × 1.98 ≈ 26.9. A
        // tenth either way gives 24.2 to 29.6, dropped to 24 to 29.
        ogre.Hurt(ogre.def * 100, TCCommon.AttackType.Physics, InGame.Player);
        Assert.InRange(hp - ogre.hp, 24, 29);
        hp = ogre.hp;
        // Zero attack makes the factor 1 + (0 − def) / (0 + def) = 0, so no damage is dealt.
        ogre.Hurt(0, TCCommon.AttackType.Physics, InGame.Player);
        Assert.Equal(hp, ogre.hp);
        ogre.Hurt(7, TCCommon.AttackType.Pure, InGame.Player);
        Assert.Equal(hp - 7, ogre.hp);

        // The ogre is level 3: (0.6 × 3 + 13) × (1 + (20 - 5) / (20 + 5)) = 23.68.
        ogre.Attack(InGame.Player, false);
        // A tenth either way of 23.68 is 21.3 to 26.0, dropped to 21 to 26 damage, which leaves 74
        // to 79 of the player's 100.
        Assert.InRange(InGame.Player.hp, 100 - 26, 100 - 21);
    }

    [Fact]
    public void OnlyTheKillingHitReportsTheKillAndTheDeadTakeNoMoreHits()
    {
        InGame.Play(InGame.NewGame);
        TCCombatMonster rat = InGame.Monster(100150).combat;
        // The rat has 30 hp. Pure damage of 29 leaves it at 1 and returns false; the last point
        // kills it, and only that call returns true.
        Assert.False(rat.Hurt(29, TCCommon.AttackType.Pure, InGame.Player));
        Assert.True(rat.Hurt(1, TCCommon.AttackType.Pure, InGame.Player));
        Assert.False(rat.alive);
        // Once the rat is dead, neither a further Hurt nor a player attack reports a kill, and hp
        // stays at 0 rather than going below.
        Assert.False(rat.Hurt(1, TCCommon.AttackType.Pure, InGame.Player));
        Assert.False(InGame.Player.Attack(rat, true));
        Assert.Equal(0, rat.hp);
        // A kill made through Hurt still throws the rat's two loot images.
        InGame.Do("wait 3");
        Assert.Equal(2, ThrownImages(InGame.Show()));
    }

    /// <summary>
    /// Level 1 needs more than 100 experience (Config/Role/Role_Attrib); the next level brings its
    /// own hp and need, and five attribute points.
    /// </summary>
    [Fact]
    public void ExperienceRaisesTheLevelOnlyPastItsNeed()
    {
        InGame.Play(InGame.NewGame);
        // Exactly 100 experience keeps level 1 with the bar at 100.
        InGame.Player.AddExp(100);
        InGame.Do("wait 5");
        Assert.Equal(1, InGame.Player.level);
        Assert.Equal(100, InGame.Player.exp);
        // One more point passes the need: exp shows 0 while totalExp keeps all 101.
        InGame.Player.AddExp(1);
        InGame.Do("wait 5");
        Assert.Equal(2, InGame.Player.level);
        Assert.Equal(0, InGame.Player.exp);
        Assert.Equal(200, InGame.Player.expMax);
        Assert.Equal(120, InGame.Player.hpMax);
        Assert.Equal(5, InGame.Player.attributePoint.leftPoint);
        Assert.Equal(101, InGame.Player.totalExp);
    }

    [Fact]
    public void EachResetCostsMoreAndNoneHappensWithoutTheGold()
    {
        InGame.Play(InGame.NewGame);
        // The player gets five points to spend and 599 gold, enough for the four resets of 50 + 50
        // + 100 + 200 = 400, which leaves 199.
        InGame.Player.attributePoint.AddTotalPoint(5);
        InGame.Player.OnPickupMoney(599);
        int[] costs = new[] { 50, 50, 100, 200 };
        foreach (int cost in costs)
        {
            // Each round reads the price before resetting. Two points go on attack, and the reset
            // takes exactly that price and gives all five back.
            Assert.Equal(cost, InGame.Player.attributePoint.resetMoney);
            InGame.Player.SetAttributePoint(TCCombatPlayer.AttributePointStruct.AttributePointType.Attack, 2);
            int gold = InGame.Player.gold;
            InGame.Player.ResetAttriubtePoint(true);
            Assert.Equal(gold - cost, InGame.Player.gold);
            Assert.Equal(5, InGame.Player.attributePoint.leftPoint);
        }
        // With 199 gold left the fifth reset changes nothing: the gold stays, the two attack
        // points stay and the reset count stays at four.
        InGame.Player.SetAttributePoint(TCCombatPlayer.AttributePointStruct.AttributePointType.Attack, 2);
        InGame.Player.ResetAttriubtePoint(true);
        Assert.Equal(599 - costs.Sum(), InGame.Player.gold);
        Assert.Equal(2, InGame.Player.attributePoint.atkPoint);
        Assert.Equal(costs.Length, InGame.Player.resetAttrCount);
    }
}
