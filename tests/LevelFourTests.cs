using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Level 4: its curse, the six slot pillars whose shapes act on the beast 103117, the element rooms
/// behind their gates, the beast's element phase, the magic picture and the flip puzzle.
/// </summary>
[Collection("engine")]
public class LevelFourTests
{
    static readonly int[] Guards = { 103094, 103098, 103101, 103106, 103109, 103113 };

    /// <summary>A save at level 4, then the map's level 4, as a player who reached it.</summary>
    static void AtLevelFour(params string[] commands)
    {
        InGame.PlayAtLevel(4, commands);
    }

    /// <summary>Three hits on one guard share its hurt with all, then each of the others falls.</summary>
    static string[] KillTheGuards()
    {
        var c = new List<string>();
        foreach (int id in new[] { Guards[0], Guards[0] }.Concat(Guards))
        {
            c.AddRange(new[] { "click Monster_" + id, "wait 1" });
        }
        c.Add("wait 2");
        return c.ToArray();
    }

    static string Cell(string screen, string name)
    {
        string[] lines = screen.Split('\n');
        int i = Array.FindIndex(lines, l => l.TrimStart().StartsWith(name + " "));
        int indent = lines[i].Length - lines[i].TrimStart().Length;
        return string.Join("\n", lines.Skip(i).TakeWhile((l, k) => k == 0 || l.Length - l.TrimStart().Length > indent));
    }

    /// <summary>The slots of the shape this run keeps for the handler.</summary>
    static List<int> Shape(string handler)
    {
        var shapes = (IList)typeof(TCPillarProcess_Level_4).GetField("m_MotifDataList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        foreach (object shape in shapes)
        {
            if (((MethodInfo)shape.GetType().GetField("motifProcessHandle").GetValue(shape)).Name == handler)
            {
                return (List<int>)shape.GetType().GetField("pillarIdList").GetValue(shape);
            }
        }
        return null;
    }

    /// <summary>The pillar cell that stands on the slot in this run's mirroring.</summary>
    static string Pillar(int slot)
    {
        FieldInfo process = typeof(TCPillar).GetField("m_PillarProcess", BindingFlags.NonPublic | BindingFlags.Instance);
        for (int id = 103118; id <= 103123; id++)
        {
            var pillar = TCActorManager.Instance.GetActorByConfigId(id);
            if (((TCPillarProcess_Level_4)process.GetValue(pillar)).ActorIdToPillarId(id) == slot)
            {
                return "Pillar_" + id;
            }
        }
        return null;
    }

    static string[] Trace(IEnumerable<int> slots)
    {
        return slots.SelectMany(s => new[] { "click " + Pillar(s), "wait 0.3" }).ToArray();
    }

    static string Buffs(TCMonster monster)
    {
        return string.Join(",", TCBuffQueue.Instance.GetMonsterBuffList(monster).Select(b => b.config.id));
    }

    static TCItemInstance InBag(int id)
    {
        return TCItemQueue.Instance.GetItemInstanceByItemId(id, TCItemQueue.ItemPosition.Bag);
    }

    /// <summary>
    /// A new player at level 4 carries its curse; a sixth of each hit on a linked guard falls on
    /// all six, and bringing them all down wakes the six pillars, where the dark shape traced
    /// unseals the beast.
    /// </summary>
    [Fact]
    public void TracingTheDarkShapeOverThePillarsUnsealsTheBeast()
    {
        AtLevelFour("click Monster_103094", "wait 1");
        string screen = InGame.Show();
        Assert.Contains("Item [Icon/Buff/1451]", screen);
        float hp = InGame.Monster(Guards[0]).hp;
        Assert.InRange(hp, 1, 11);
        Assert.All(Guards, id => Assert.Equal(hp, InGame.Monster(id).hp));

        InGame.Do(KillTheGuards());
        screen = InGame.Show();
        Assert.All(Guards, id => Assert.Null(InGame.Monster(id)));
        Assert.Contains("Lock [Icon/Common/1002]", Cell(screen, "Monster_103117"));
        Assert.Contains("Icon [Icon/Actor/1031180]", Cell(screen, "Pillar_103118"));

        List<int> dark = Shape("Unblocking");
        InGame.Do(Trace(dark.Concat(new[] { dark[0] })));
        screen = InGame.Show();
        Assert.Contains("MagicCirclePicture [Effect/MagicCircle/dark_" + (TCPillarProcess_Level_4.darkIndex + 1) + "]", screen);
        Assert.Equal(dark.Count, Regex.Matches(screen, "MagicCircle \\[Effect/MagicCircle/circle_sel\\]").Count);
        InGame.Do("wait 2");
        screen = InGame.Show();
        Assert.DoesNotContain("Lock [", Cell(screen, "Monster_103117"));
        Assert.Contains("Hp \"300/300\"", Cell(screen, "Monster_103117"));
        Assert.Equal(TCActor.ActorStatus.Unlock, InGame.Monster(103117).status);

        // Under the earth fury a hit whose share brings the minions down reaches every one.
        TCBuffQueue.Instance.AddMonsterBuff(InGame.Monster(103117), TCBuffManager.Instance.CreateBuffInstance(1429));
        int[] minions = Enumerable.Range(103143, 6).ToArray();
        Assert.All(minions, id => InGame.Monster(id).combat.SetHp(1));
        InGame.Do("click Monster_103117", "wait 1");
        Assert.All(minions, id => Assert.False(InGame.Monster(id) != null && InGame.Monster(id).alive));
        Assert.True(InGame.Monster(103117).hp < 300);
    }

    /// <summary>
    /// A matched shape shows its own picture over the beast; the wind shape leaves the sealed
    /// beast as it is. A shape matches from any of its pillars and in either direction; the same
    /// pillars in another order, or a path closed on fewer than three, fail and leave it sealed.
    /// </summary>
    [Fact]
    public void AShapeMatchesRotatedOrReversedButNotInAnotherOrder()
    {
        AtLevelFour(KillTheGuards());
        List<int> wind = Shape("Wind");
        InGame.Do(Trace(wind.Concat(new[] { wind[0] })));
        Assert.Contains("MagicCirclePicture [Effect/MagicCircle/wind]", InGame.Show());
        InGame.Do("wait 2");
        Assert.Equal(TCActor.ActorStatus.Lock, InGame.Monster(103117).status);

        List<int> dark = Shape("Unblocking");
        InGame.Do(Trace(new[] { dark[0], dark[2], dark[1] }.Concat(dark.Skip(3)).Concat(new[] { dark[0] })));
        InGame.Do("wait 2");
        InGame.Do(Trace(new[] { dark[0], dark[1], dark[0] }));
        Assert.DoesNotContain("MagicCirclePicture", InGame.Show());
        InGame.Do("wait 2");
        Assert.Equal(TCActor.ActorStatus.Lock, InGame.Monster(103117).status);

        var back = dark.Skip(1).Concat(dark.Take(1)).Reverse().ToList();
        InGame.Do(Trace(back.Concat(new[] { back[0] })));
        Assert.Contains("MagicCirclePicture", InGame.Show());
        InGame.Do("wait 2");
        Assert.Equal(TCActor.ActorStatus.Unlock, InGame.Monster(103117).status);
    }

    /// <summary>
    /// Through its gate the wind room's process runs: the curse of its woken and lit pillar leaves
    /// the player with the room and comes back on entering it again.
    /// </summary>
    [Fact]
    public void TheWindRoomCursesThePlayerWhileItsPillarIsLit()
    {
        AtLevelFour("click Gate_103170", "wait 5", "click EasterEgg_103181", "wait 10",
            "enter ItemBag/0", "rclick ItemBag/0", "exit ItemBag/0", "wait 0.5", "click Pillar_103151", "wait 1");
        Assert.Null(InBag(4400));
        Assert.Equal(TCPillar.PillarStatus.ActiveUnselect, ((TCPillar)TCActorManager.Instance.GetActorByConfigId(103151)).pillarStatus);
        InGame.Do("click Pillar_103151", "wait 1");
        Assert.Contains("Icon [Icon/Actor/1031511]", Cell(InGame.Show(), "Pillar_103151"));
        Assert.NotNull(TCBuffQueue.Instance.GetPlayerBuff(1436));

        InGame.Do("click Gate_103174", "wait 5");
        Assert.Equal(0, TCChapterManager.Instance.curChapter.curLevel.curRoom.id);
        Assert.DoesNotContain("Icon/Buff/1436", InGame.Show());
        InGame.Do("click Gate_103170", "wait 5");
        Assert.Equal(1, TCChapterManager.Instance.curChapter.curLevel.curRoom.id);
        Assert.Contains("Item [Icon/Buff/1436]", InGame.Show());
    }

    /// <summary>Clicks the monster once, after resting to full health when below 60%.</summary>
    static void Hit(string name)
    {
        if (InGame.Player.hp < InGame.Player.hpMax * 0.6f)
        {
            InGame.Do("wait 15");
        }
        InGame.Do("click " + name, "wait 1");
    }

    /// <summary>
    /// The storm caller calls a wave of six minions at its tenth round, and every ten rounds after
    /// that a new wave takes the old one's place.
    /// </summary>
    [Fact]
    public void TheStormCallerCallsAWaveEveryTenRounds()
    {
        AtLevelFour("click Gate_103174", "wait 5");
        TCMonster caller = InGame.Monster(103190);
        Func<List<TCMonster>> minions = () => Enumerable.Range(103125, 24).Select(InGame.Monster).Where(m => m != null).ToList();
        List<TCMonster> first = null;
        for (int round = 1; round <= 20; round++)
        {
            caller.combat.SetHp(caller.combat.hpMax);
            Hit("Monster_103190");
            if (round == 10)
            {
                first = minions();
            }
        }
        List<TCMonster> second = minions();
        Assert.Equal(6, first.Count);
        Assert.Equal(6, second.Count);
        Assert.Empty(first.Intersect(second));
    }

    /// <summary>
    /// A new player's way through the level: the wind room's lit pillar strengthens the room's
    /// monsters; the storm caller shields itself at 5%; after the guards and the dark shape the
    /// beast takes an element after ten of its rounds, whose countering shape seals the minions
    /// (the fire and earth minions are then struck down); at 5% the beast turns invincible until
    /// the light shape breaks it, then falls, and the last level's statistics lead back to the map
    /// with every level open.
    /// </summary>
    [Fact]
    public void ANewPlayerBeatsTheBeastThroughItsShapesAndTheChapterMapOpens()
    {
        AtLevelFour("click Gate_103170", "wait 5", "click EasterEgg_103181", "wait 10",
            "enter ItemBag/0", "rclick ItemBag/0", "exit ItemBag/0", "wait 0.5", "click Pillar_103151", "wait 1", "click Pillar_103151", "wait 1");
        Assert.All(new[] { 103003, 103005, 103010, 103012, 103015 }, id => Assert.Equal("1442", Buffs(InGame.Monster(id))));
        Assert.Contains("Buff1 [Icon/Buff/1442]", Cell(InGame.Show(), "Monster_103003"));
        InGame.Do("click Gate_103174", "wait 5");

        TCMonster caller = InGame.Monster(103190);
        for (int i = 0; i < 9 && Buffs(caller) == ""; i++)
        {
            Hit("Monster_103190");
        }
        float hp = caller.hp;
        Hit("Monster_103190");
        Assert.Equal("1425", Buffs(caller));
        Assert.Equal(hp, caller.hp);
        Assert.Equal(caller.combat.hpMax * 0.05f, hp);

        InGame.Do("wait 15");
        InGame.Do(KillTheGuards());
        InGame.Do("wait 15");
        List<int> dark = Shape("Unblocking");
        InGame.Do(Trace(dark.Concat(new[] { dark[0] })));
        InGame.Do("wait 2");
        TCMonster beast = InGame.Monster(103117);
        TCFuryAI fury = beast.GetAI<TCFuryAI>();
        Assert.Equal(TCActor.ActorStatus.Unlock, beast.status);
        bool sealedOnce = false;
        for (int i = 0; i < 60 && beast.alive; i++)
        {
            Hit("Monster_103117");
            int element = (int)fury.status;
            if (element >= 1 && element <= 4 && !sealedOnce)
            {
                Assert.True(i >= 9);
                Assert.Equal((1425 + element).ToString(), Buffs(beast));
                int[] minions = Enumerable.Range(103125 + 6 * (element - 1), 6).ToArray();
                List<int> shape = Shape(new[] { "Fire", "Water", "Earth", "Wind" }[element - 1]);
                InGame.Do(Trace(shape.Concat(new[] { shape[0] })));
                InGame.Do("wait 2");
                Assert.All(minions, id => Assert.Equal("1430", Buffs(InGame.Monster(id))));
                sealedOnce = true;
                if (element == 2 || element == 4)
                {
                    foreach (int id in minions)
                    {
                        Hit("Monster_" + id);
                    }
                }
            }
            if (fury.status == TCFuryAI.Status.Status_5)
            {
                Assert.Equal("1425", Buffs(beast));
                hp = beast.hp;
                Hit("Monster_103117");
                Assert.Equal(hp, beast.hp);
                List<int> light = Shape("Invincible");
                InGame.Do(Trace(light.Concat(new[] { light[0] })));
                InGame.Do("wait 2");
                Assert.Equal(TCFuryAI.Status.Status_0, fury.status);
                Assert.Equal("", Buffs(beast));
            }
        }
        Assert.True(sealedOnce);
        InGame.Do("wait 10");
        string screen = InGame.Show();
        Assert.Contains("DeadCount \"0\"", screen);
        Assert.Contains("BtnBackToChapter", screen);
        Assert.DoesNotContain("BtnNextLevel", screen);

        InGame.Do("click BtnBackToChapter", "wait 30", "click UILoading", "wait 5");
        screen = InGame.Show();
        Assert.Contains("UIChapterMap", screen);
        Assert.DoesNotContain("Lock", screen.Substring(screen.IndexOf("UIChapterMap")));
        Assert.Equal(4, TCChapterManager.Instance.curChapter.chapterProgress);
    }

    /// <summary>The magic picture shows this run's picture of the shapes; Escape closes it.</summary>
    [Fact]
    public void TheMagicPictureShowsTheShapesPictureUntilEscape()
    {
        AtLevelFour();
        TCItemQueue.Instance.AddItemInstance(TCItemManager.Instance.CreateItemInstance(1131), TCItemQueue.ItemPosition.Bag);
        InGame.Do("wait 1", "enter ItemBag/0", "rclick ItemBag/0", "wait 1");
        Assert.InRange(TCPillarProcess_Level_4.magicSpriteId, 10120, 10128);
        Assert.Contains("UIImageBrowser [Icon/Item/" + TCPillarProcess_Level_4.magicSpriteId + "]\n      BtnBack", InGame.Show());
        InGame.Do("key Escape", "wait 1");
        Assert.DoesNotContain("UIImageBrowser", InGame.Show());
        Assert.NotNull(InBag(1131));
    }

    static bool[,] Tiles()
    {
        var backs = new bool[4, 4];
        foreach (Match m in Regex.Matches(InGame.Show(), "(\\d)-(\\d) \\[Icon/RollTheCell/back\\]"))
        {
            backs[int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value)] = true;
        }
        return backs;
    }

    /// <summary>
    /// The puzzle box from the chest opens the flip puzzle; pressing every tile in the row and
    /// column of each tile showing its back turns them all up, and leaving the solved puzzle
    /// drops the magic picture at the beast and takes the box.
    /// </summary>
    [Fact]
    public void TheSolvedFlipPuzzleLeftByItsButtonGivesTheMagicPicture()
    {
        AtLevelFour("click EasterEgg_103180", "wait 10", "enter ItemBag/0", "rclick ItemBag/0", "wait 1");
        bool[,] backs = Tiles();
        Assert.Contains(true, backs.Cast<bool>());
        var press = new bool[4, 4];
        for (int r = 0; r < 4; r++)
            for (int c = 0; c < 4; c++)
                if (backs[r, c])
                    for (int k = 0; k < 4; k++)
                    {
                        press[r, k] ^= true;
                        if (k != r) press[k, c] ^= true;
                    }
        for (int r = 0; r < 4; r++)
            for (int c = 0; c < 4; c++)
                if (press[r, c])
                    InGame.Do("click " + r + "-" + c, "wait 2");
        InGame.Do("wait 5");
        Assert.DoesNotContain(true, Tiles().Cast<bool>());
        Assert.Contains("Image [Icon/Item/" + TCPillarProcess_Level_4.magicSpriteId + "]\n      Text \"Puzzle solved!\"", InGame.Show());

        InGame.Do("click BtnQuitGame", "wait 10");
        Assert.DoesNotContain("UIGame", InGame.Show());
        Assert.NotNull(InBag(1131));
        Assert.Null(InBag(1137));
    }

    /// <summary>
    /// A click flips the tile's row and column and nothing else; leaving before the puzzle is
    /// solved gives nothing and keeps the box.
    /// </summary>
    [Fact]
    public void AClickFlipsItsRowAndColumnAndLeavingUnsolvedGivesNothing()
    {
        AtLevelFour("click EasterEgg_103180", "wait 10", "enter ItemBag/0", "rclick ItemBag/0", "wait 1");
        bool[,] before = Tiles();
        InGame.Do("click 1-2", "wait 2");
        bool[,] after = Tiles();
        for (int r = 0; r < 4; r++)
            for (int c = 0; c < 4; c++)
                Assert.Equal(before[r, c] ^ (r == 1 || c == 2), after[r, c]);

        InGame.Do("click BtnQuitGame", "wait 10");
        Assert.DoesNotContain("UIGame", InGame.Show());
        Assert.Null(InBag(1131));
        Assert.NotNull(InBag(1137));
    }
}
