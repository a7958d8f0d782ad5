using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Level 1 as its scripts play it: the snake's finger-guessing game in room 1, the lying tree of
/// room 2 with its roots, helpers and orbs, the twin face that swaps buffs 1 and 2, the desert
/// queen, the demon's lines and the taunts when the player dies.
/// </summary>
[Collection("engine")]
public class LevelOneTests
{
    /// <summary>Runs the commands again and again until done holds, at most 100 times.</summary>
    static void Until(System.Func<bool> done, params string[] commands)
    {
        for (int i = 0; i < 100 && !done(); i++) InGame.Do(commands);
        Assert.True(done());
    }

    static string Bubble()
    {
        return Regex.Match(InGame.Show(), "UITalkBubble \\[.*\\]\n      Text \"(.*)\"").Groups[1].Value;
    }

    /// <summary>The picture on a cell, e.g. "10020" for Pillar_100049 when it is selected.</summary>
    static string Icon(string cell)
    {
        return Regex.Match(InGame.Show(), cell + " \\[.*\\]\n.*\n              Icon \\[Icon/Actor/(\\d+)\\]").Groups[1].Value;
    }

    static string BuffsOf(string cell)
    {
        string screen = InGame.Show();
        int at = screen.IndexOf(cell + " [");
        return Regex.Match(screen.Substring(at), "Hp \"[^\n]*\n((              Buff.*\n)*)").Groups[1].Value;
    }

    /// <summary>Sets a private field, e.g. the hand the snake has picked.</summary>
    static void Field(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    /// <summary>The hands each round line of the snake allows: 0 hammer, 1 shield, 2 sword.</summary>
    static readonly Dictionary<int, string> LineHands = new Dictionary<int, string>
    {
        { 50, "01" }, { 51, "12" }, { 52, "20" }, { 53, "2" }, { 54, "0" }, { 55, "1" }, { 56, "0" }, { 57, "1" }, { 58, "2" },
        { 59, "1" }, { 60, "2" }, { 61, "0" }, { 62, "0" }, { 63, "1" }, { 64, "2" }, { 65, "012" }, { 66, "012" },
    };

    [Fact]
    public void APillarPlaysARoundAgainstTheSnakeWhoseBubbleTellsItsHand()
    {
        InGame.Play(InGame.NewGame);
        InGame.Do("click Gate_100251", "wait 5");
        Assert.Equal("Let us play hammer shield sword.", Bubble());
        Assert.NotNull(TCBuffQueue.Instance.GetPlayerBuff(14));
        Assert.Equal("", Icon("Pillar_100049"));

        InGame.Do("click Monster_100041", "wait 1");
        int line = 50;
        while (line < 67 && TCActorDialogueManager.Instance.GetDialogueText(line) != Bubble()) line++;
        Assert.Equal("10015", Icon("Pillar_100049"));
        InGame.Do("click Pillar_100049", "wait 1");
        Assert.Equal("10020", Icon("Pillar_100049"));
        int hand = int.Parse(Icon("Pillar_100047")) - 10020;
        Assert.Contains(hand.ToString(), LineHands[line]);

        float hp = InGame.Player.hp;
        InGame.Do("wait 3");
        string[] results = { "A tie. Again!", "You win this round.", "I win this round!" };
        Assert.Equal(results[hand], Bubble());
        Assert.Equal(hand == 1 ? 50 : 100, InGame.Monster(100041).combat.hp);
        Assert.Equal(hand == 2 ? hp - 50 : hp, InGame.Player.hp, 0);
    }

    /// <summary>
    /// Hammer beats shield, sword beats hammer and shield beats sword, whatever the snake said; a
    /// win costs the snake 50 hp and a loss costs the player 50. The win that kills the snake ends
    /// the game: its pillars go and buff 14 is lifted.
    /// </summary>
    [Fact]
    public void EachPillarBeatsOneHandTiesOneAndLosesToOne()
    {
        InGame.Play(InGame.NewGame);
        InGame.Do("click Gate_100251", "wait 5", "click Monster_100041", "wait 1");
        TCFingerGuessingGameAI snake = InGame.Monster(100041).GetAI<TCFingerGuessingGameAI>();
        string[] pillars = { "Pillar_100049", "Pillar_100050", "Pillar_100051" };
        var beats = new HashSet<string> { "0-1", "2-0", "1-2" };
        for (int pillar = 0; pillar < 3; pillar++)
        {
            for (int hand = 0; hand < 3; hand++)
            {
                Field(snake, "m_Result", (TCFingerGuessingGameAI.FingerGuessingGame)hand);
                InGame.Player.SetHp(InGame.Player.hpMax);
                InGame.Monster(100041).combat.SetHp(100);
                InGame.Do("click " + pillars[pillar], "wait 3.5");
                string result = pillar == hand ? "tie" : beats.Contains(pillar + "-" + hand) ? "win" : "lost";
                Assert.Equal(result == "win" ? 50 : 100, InGame.Monster(100041).combat.hp);
                Assert.Equal(result == "lost" ? InGame.Player.hpMax - 50 : InGame.Player.hpMax, InGame.Player.hp, 0);
                Assert.Equal(result == "win" ? "10031" : result == "tie" ? "10030" : "10029", Icon(pillars[pillar]));
                InGame.Do("wait 2.5");
            }
        }
        snake.monster.combat.SetHp(50);
        Field(snake, "m_Result", TCFingerGuessingGameAI.FingerGuessingGame.Shield);
        InGame.Do("click Pillar_100049", "wait 3.5");
        Assert.False(snake.monster.alive);
        InGame.Do("wait 5");
        Assert.Null(TCBuffQueue.Instance.GetPlayerBuff(14));
        Assert.DoesNotContain("Pillar_1000", InGame.Show());
    }

    static readonly string[] ToTheTree = { "click Gate_100251", "wait 5", "click Gate_100412", "wait 5" };

    /// <summary>The bag slot that holds an item, e.g. 1 for the truth stone.</summary>
    static string Slot(int item)
    {
        return Regex.Match(InGame.Show(), "(\\d+) \\[Icon/ImageItem/item\\w*\\]\n.*\n *Item \\[Icon/Item/" + item + "\\]").Groups[1].Value;
    }

    static void UseOn(int item, string cell)
    {
        string slot = "ItemBag/" + Slot(item);
        InGame.Do("enter " + slot, "rclick " + slot, "wait 0.5", "enter " + cell, "click " + cell, "wait 1");
    }

    /// <summary>
    /// A root marked by buffs 10 and 11 tells its line when hit; the stone that names the line
    /// rightly (truth 902, lie 903) earns buff 12 and its exp and gold, the other buff 13.
    /// </summary>
    [Fact]
    public void AStoneOnARootMarkedByBuffTenIsJudgedRightOrWrong()
    {
        InGame.Play(InGame.NewGame);
        InGame.Do(ToTheTree);
        Assert.Equal("Buff1 [Icon/Buff/10]\n              Buff2 [Icon/Buff/11]\n", BuffsOf("Monster_100018").Trim(' '));
        Assert.Contains("Monster_100400 [Icon/Actor/background]\n              BorderBg [Icon/Actor/border]\n              Lock", InGame.Show());
        InGame.Do("click EasterEgg_100420", "wait 2.5");
        for (int i = 0; i < 4; i++) InGame.Do("enter ThrowImage", "wait 1.2");

        foreach (int root in new[] { 100018, 100040 })
        {
            InGame.Do("click Monster_" + root, "wait 1");
            bool truth = Bubble() == "I have never told a lie.";
            Assert.True(truth || Bubble() == "I have always told the truth.");
            bool right = root == 100040;
            UseOn(truth == right ? 902 : 903, "Monster_" + root);
            Assert.Contains("Icon/Buff/" + (right ? 12 : 13), BuffsOf("Monster_" + root));
            Assert.DoesNotContain("Icon/Buff/11", BuffsOf("Monster_" + root));
            Assert.Equal(right ? 20 : 0, ((TCCombatMonster)InGame.Monster(root).combat).exp);
            InGame.Do("wait 8");
        }
    }

    /// <summary>
    /// Once both roots are dead the tree unlocks. At 90, 70 and 50% of its hp it calls a helper
    /// marked good or evil (the third time two, one of each), cannot be hit while one lives, loses
    /// a tenth of its hp when one dies, and sends an orb out at each call and each death. Under
    /// 40% it takes the picture of one of the seven orbs: knocking that orb down costs it 50 hp,
    /// knocking another heals it by 50.
    /// </summary>
    [Fact]
    public void TheLyingTreeCallsHelpersAtItsHpBandsThenTakesTheShapeOfAnOrb()
    {
        InGame.Play(InGame.NewGame);
        var faults = new List<string>();
        UnityEngine.Application.LogCallback onLog = (text, trace, type) => { if (type == UnityEngine.LogType.Exception) faults.Add(text); };
        UnityEngine.Application.logMessageReceived += onLog;
        InGame.Do(ToTheTree);
        InGame.Monster(100018).combat.ForceDie();
        InGame.Monster(100040).combat.ForceDie();
        InGame.Do("wait 3");
        TCMonster tree = InGame.Monster(100400);
        Assert.Equal(TCActor.ActorStatus.Unlock, tree.status);
        Assert.Contains("Icon/Buff/4", BuffsOf("Monster_100400"));
        Until(() => tree.combat.hp <= 270 || InGame.Monster(100055) != null, "click Monster_100400", "wait 1");
        Assert.True(tree.combat.hp <= 270);
        InGame.Do("wait 2");
        Assert.Matches("Icon/Buff/[67]", BuffsOf("Monster_100055"));
        Assert.Contains("Monster_100057", InGame.Show());
        float hp = tree.combat.hp;
        InGame.Do("click Monster_100400", "wait 1");
        Assert.Equal(hp, tree.combat.hp);
        TCMonster first = InGame.Monster(100055);
        Assert.Equal(44, first.combat.hpMax);
        Until(() => !first.alive, "click Monster_100055", "wait 1");
        Assert.Equal(hp - 30, tree.combat.hp);

        bool pair = false;
        for (int i = 0; i < 200 && !Icon("Monster_100400").StartsWith("1003"); i++)
        {
            InGame.Player.SetHp(InGame.Player.hpMax);
            TCMonster good = InGame.Monster(100055), evil = InGame.Monster(100056);
            pair |= good != null && good.alive && evil != null && evil.alive;
            TCMonster helper = good != null && good.alive ? good : evil != null && evil.alive ? evil : tree;
            InGame.Do("click " + helper.cell.name, "wait 0.5");
        }
        Assert.True(pair);
        var orbs = new List<TCMonster>();
        for (int id = 100057; id <= 100063; id++) if (InGame.Monster(id) != null) orbs.Add(InGame.Monster(id));
        TCMonster target = orbs.Find(o => Icon("Monster_" + o.config.id) == Icon("Monster_100400"));
        hp = tree.combat.hp;
        InGame.Do("click Monster_100400", "wait 0.1");
        Assert.True(tree.combat.hp > hp);
        hp = tree.combat.hp;
        for (float orb = target.combat.hp; orb > 0; orb--) InGame.Do("click Monster_" + target.config.id);
        Assert.InRange(tree.combat.hp, hp - 50, hp - 40);

        TCMonster other = orbs.Find(o => Icon("Monster_" + o.config.id) != Icon("Monster_100400"));
        hp = tree.combat.hp;
        for (float orb = other.combat.hp; orb > 0; orb--) InGame.Do("click Monster_" + other.config.id);
        Assert.InRange(tree.combat.hp, hp + 50, hp + 60);
        UnityEngine.Application.logMessageReceived -= onLog;
        Assert.Empty(faults);
    }

    /// <summary>
    /// The twin face takes buff 1 at its first round and buff 2 in its place from the seventh, and
    /// the three stone faces fall when it dies.
    /// </summary>
    [Fact]
    public void TheTwinFaceSwapsBuffOneForBuffTwoAtItsSeventhRoundAndItsStoneFacesFallWithIt()
    {
        InGame.Play(InGame.NewGame);
        InGame.Monster(100004).combat.ForceDie();
        InGame.Do("wait 3");
        for (int i = 0; i < 4; i++) InGame.Do("click Monster_100010", "wait 1");
        Assert.Equal("Buff1 [Icon/Buff/1]\n", BuffsOf("Monster_100010").Trim(' '));
        InGame.Do("wait 60");
        for (int i = 0; i < 3; i++) InGame.Do("click Monster_100010", "wait 1");
        Assert.Equal("Buff1 [Icon/Buff/2]\n", BuffsOf("Monster_100010").Trim(' '));
        Assert.NotNull(TCActorManager.Instance.GetActorByConfigId(1000035));
        InGame.Monster(100010).combat.ForceDie();
        for (int id = 1000035; id <= 1000037; id++) Assert.Null(TCActorManager.Instance.GetActorByConfigId(id));
    }

    /// <summary>
    /// The demon (100004) tells a player under level 3 to come back stronger and calls him once
    /// both tasks are done; the imp (100006) hands on its key as it dies.
    /// </summary>
    [Fact]
    public void TheDemonAnswersAWeakPlayerAndTheFinishedTasksAndTheImpSpeaksAsItDies()
    {
        InGame.Play(InGame.NewGame);
        InGame.Do("click Monster_100004", "wait 1");
        Assert.Equal("Come back when you are stronger.", Bubble());
        InGame.Do("wait 8");
        foreach (string task in new[] { "Task_100001", "Task_100002" })
        {
            for (int i = 0; i < 4; i++) InGame.Do("click " + task, "wait 1");
        }
        Assert.Equal("Your work is done. Now face me.", Bubble());
        InGame.Do("wait 8");
        TCMonster imp = InGame.Monster(100006);
        Until(() => !imp.alive, "click Monster_100006", "wait 1");
        Assert.Equal("Take the key and go.", Bubble());

        // Leaving the room closes every bubble still open in it.
        InGame.Do("click Monster_100004", "wait 1");
        Assert.Equal(2, Regex.Matches(InGame.Show(), "UITalkBubble \\[").Count);
        InGame.Do("click Gate_100251", "wait 5");
        Assert.Equal(1, Regex.Matches(InGame.Show(), "UITalkBubble \\[").Count);
        Assert.Equal("Let us play hammer shield sword.", Bubble());
    }

    /// <summary>
    /// The desert queen carries her attack buff from her unlock, and each new phase, defence under
    /// 66% of her hp and regen under 33%, puts its own buff in the old one's place.
    /// </summary>
    [Fact]
    public void TheDesertQueenCarriesHerPhaseBuff()
    {
        InGame.Play(InGame.NewGame);
        InGame.Do("click Gate_100251", "wait 5");
        Assert.Equal("Buff1 [Icon/Buff/1]\n", BuffsOf("Monster_100402").Trim(' '));
        InGame.Monster(100402).combat.SetHp(150);
        InGame.Do("wait 1");
        Assert.Equal("Buff1 [Icon/Buff/2]\n", BuffsOf("Monster_100402").Trim(' '));
        InGame.Monster(100402).combat.SetHp(90);
        InGame.Do("wait 1");
        Assert.Equal("Buff1 [Icon/Buff/15]\n", BuffsOf("Monster_100402").Trim(' '));
    }

    /// <summary>
    /// The demon's first kill of the player, while tasks are left, taunts him to finish them.
    /// </summary>
    [Fact]
    public void ThePlayersDeathBringsTheTauntOfTheMonsterThatKilledHim()
    {
        InGame.Play(InGame.NewGame);
        Until(() => !InGame.Player.alive, "click Monster_100004", "wait 1");
        Assert.Equal("Finish your tasks first.", Bubble());
    }

    /// <summary>
    /// The taunts go by the number of deaths; a death with no killer is taunted by the last
    /// killer, and a boss never taunts.
    /// </summary>
    [Fact]
    public void TauntsFollowTheDeathCountAndNoBossTaunts()
    {
        InGame.Play(InGame.NewGame);
        TCLevelModel model = TCChapterManager.Instance.curChapter.curLevel.levelModel;
        model.OnPlayerDie(InGame.Monster(100006));
        InGame.Do("wait 1");
        Assert.Equal("Finish your tasks first.", Bubble());
        model.OnPlayerDie(null);
        InGame.Do("wait 1");
        Assert.Equal("Too weak!", Bubble());
        model.OnPlayerDie(InGame.Monster(100006));
        InGame.Do("wait 1");
        Assert.Equal("Try again.", Bubble());
        InGame.Do("wait 15");
        model.OnPlayerDie(InGame.Monster(100010));
        InGame.Do("wait 1");
        Assert.Equal("", Bubble());
    }
}
