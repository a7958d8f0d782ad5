using System.Linq;
using Xunit;

/// <summary>
/// The store, lottery, task, easter egg and gate cells of level 1.
/// </summary>
[Collection("engine")]
public class CellTests
{
    static TCActor Actor(int id)
    {
        return TCActorManager.Instance.GetActorByConfigId(id);
    }

    static TCCell Cell(int id)
    {
        return TCChapterManager.Instance.curChapter.curLevel.GetCell(id, false);
    }

    /// <summary>Passes the pointer over the thrown images until none is left, as a player picks them up.</summary>
    static void PickAll()
    {
        for (int i = 0; i < 40 && UnityEngine.Player.Find("ThrowImage") != null; i++)
        {
            InGame.Do("wait 0.3", "enter ThrowImage", "exit ThrowImage");
        }
    }

    [Fact]
    public void StoreShowsItsPriceSellsForItAndGoesAtItsMaxLevel()
    {
        InGame.Play(InGame.NewGame);
        InGame.Do("enter Store_100250");
        Assert.Contains("UIStoreItemTips []\n      Icon [Icon/Item/4151]\n      Name \"Spring water\"\n      Gold \"15\"", InGame.Show());
        InGame.Do("click Store_100250", "wait 0.1", "exit Store_100250");
        string screen = InGame.Show();
        Assert.DoesNotContain("UIStoreItemTips", screen);
        Assert.Contains("GoldEffect [UI/Main/Effect/gold_spend", screen);
        Assert.Equal(0, InGame.Player.gold);
        Assert.Null(TCItemQueue.Instance.GetItemInstanceByItemId(4151, TCItemQueue.ItemPosition.Bag));

        InGame.Player.OnPickupMoney(50);
        InGame.Do("click Store_100250", "wait 10");
        Assert.Equal(35, InGame.Player.gold);
        Assert.Contains("Item [Icon/Item/4151]", InGame.Show());
        InGame.Do("click Store_100250", "wait 1", "click Store_100250", "wait 1", "click Store_100250", "wait 10");
        Assert.DoesNotContain("UIStoreItemTips", InGame.Show());
        Assert.Equal(5, InGame.Player.gold);
        Assert.Equal(3, TCItemQueue.Instance.GetItemInstanceByItemId(4151, TCItemQueue.ItemPosition.Bag).count);
        Assert.Equal(TCActor.ActorStatus.Invalid, Cell(100250).status);

        // The store scroll puts one of the stores that are not in play in a free cell.
        TCItemQueue.Instance.AddItemInstance(TCItemManager.Instance.CreateItemInstance(4150), TCItemQueue.ItemPosition.Bag);
        InGame.Do("wait 3", "rclick ItemBag/1", "wait 3");
        screen = InGame.Show();
        Assert.Null(TCItemQueue.Instance.GetItemInstanceByItemId(4150, TCItemQueue.ItemPosition.Bag));
        Assert.Contains(new[] { 102019, 102022, 102034 }, id => screen.Contains("Store_" + id + " [Icon/Actor/background]\n              BorderBg [Icon/Actor/border]\n              Icon [Icon/Actor/" + id + "]"));
    }

    [Fact]
    public void LotteryButtonPaysStartsAndStopsTheSpinAndGivesThePrize()
    {
        InGame.Play(InGame.NewGame);
        InGame.Player.OnPickupMoney(25);
        InGame.Do("click Lottery_100252/Button", "wait 6");
        var cell = (TCCellLottery)Cell(100252);
        Assert.Equal(15, InGame.Player.gold);
        Assert.Equal(TCCellLottery.LotteryStatus.Rolling, cell.lotteryStatus);
        Assert.Contains("Button [Icon/Actor/Lottery/Stop_", InGame.Show());

        InGame.Do("click Lottery_100252/Button", "wait 12");
        TCScriptManager.ScriptData prize = TCScriptManager.Instance.GetScriptData(cell.lottery.lotteryDetailConfig.scriptList[cell.triggerAwardIndex].scriptId);
        string shown = prize.scripts[0].script.GetScriptName() switch
        {
            "CreateBuff" => "Item [Icon/Buff/5120]",
            "CreateActor" => "Monster_100253 [Icon/Actor/background]",
            _ => "ThrowImage",
        };
        Assert.Contains(shown, InGame.Show());
        Assert.Equal(15, InGame.Player.gold);
    }

    /// <summary>
    /// Each click spends the task's stamina and adds its progress; the fourth click of a 25% task
    /// finishes it, its gold and experience picked up raise the HUD's figures, and the next area's
    /// tasks show. A task's award comes with its last click.
    /// </summary>
    [Fact]
    public void TaskClicksSpendStaminaAddProgressAndPayAtTheEnd()
    {
        InGame.Play(InGame.NewGame);
        var task = (TCTask)Actor(100001);
        for (int i = 1; i <= 4; i++)
        {
            float sta = InGame.Player.sta;
            InGame.Do("click Task_100001");
            Assert.Equal(sta - 2, InGame.Player.sta, 1);
            Assert.Equal(25 * i, task.propress);
            PickAll();
        }
        string screen = InGame.Show();
        Assert.Equal(TCActor.ActorStatus.Invalid, task.status);
        Assert.True(InGame.Player.gold > 0 && InGame.Player.totalExp > 0);
        Assert.Contains("Gold \"" + InGame.Player.gold + "\"", screen);
        Assert.Contains("Icon [Icon/Actor/100257]", screen);

        InGame.Do("click Task_100257");
        PickAll();
        Assert.Null(TCItemQueue.Instance.GetItemInstanceByItemId(4150, TCItemQueue.ItemPosition.Bag));
        InGame.Do("click Task_100257");
        PickAll();
        Assert.NotNull(TCItemQueue.Instance.GetItemInstanceByItemId(4150, TCItemQueue.ItemPosition.Bag));
    }

    /// <summary>
    /// A click gives an egg's award once; a mulTrigger egg gives it on every click and stays; an
    /// egg with an award condition ignores clicks and gives its award when the named item is used.
    /// </summary>
    [Fact]
    public void EasterEggsGiveTheirAwardOnAClickAgainIfMulTriggerOrForTheirItem()
    {
        InGame.Play(InGame.NewGame);
        InGame.Do("click EasterEgg_100013");
        PickAll();
        Assert.Equal(10, InGame.Player.gold);
        Assert.Equal(TCActor.ActorStatus.Invalid, Cell(100013).status);

        InGame.Do("click EasterEgg_100255");
        PickAll();
        InGame.Do("click EasterEgg_100255");
        PickAll();
        Assert.Equal(12, InGame.Player.gold);
        Assert.Contains("EasterEgg_100255 [Icon/Actor/background]", InGame.Show());

        InGame.Do("click EasterEgg_100256");
        PickAll();
        Assert.Equal(12, InGame.Player.gold);
        TCItemQueue.Instance.AddItemInstance(TCItemManager.Instance.CreateItemInstance(4151), TCItemQueue.ItemPosition.Bag);
        InGame.Do("wait 1", "rclick ItemBag/0");
        PickAll();
        Assert.Equal(42, InGame.Player.gold);
        Assert.Equal(TCActor.ActorStatus.Invalid, Cell(100256).status);
    }

    /// <summary>
    /// Without the stamina a click costs, the task stays where it is and the HUD's stamina
    /// flashes; only the tasks of the lowest area left are shown.
    /// </summary>
    [Fact]
    public void TaskRefusesAClickWithoutStaminaAndShowsOnlyTheLowestArea()
    {
        InGame.Play(InGame.NewGame);
        Assert.Equal(TCActor.ActorStatus.Unknow, Actor(100002).status);
        Assert.Equal(TCActor.ActorStatus.Unknow, Actor(100257).status);
        InGame.Player.SetSta(1, false);
        InGame.Do("click Task_100001", "wait 0.1");
        Assert.Equal(0, ((TCTask)Actor(100001)).propress);
        Assert.Contains("Sta\n          Fill [UI/Main/sta_fill]\n          Text \"1 / 20\"\n          Effect [UI/Main/Effect/", InGame.Show());
    }

    [Fact]
    public void GateShowsTheOtherRoomAndItsGateBringsTheFirstBack()
    {
        InGame.Play(InGame.NewGame);
        InGame.Do("click Gate_100251", "wait 5");
        string screen = InGame.Show();
        Assert.Contains("Room_1\n            Gate_100258", screen);
        Assert.Contains("Monster_100041", screen);
        Assert.DoesNotContain("Room_0", screen);

        InGame.Do("click Gate_100258", "wait 5");
        screen = InGame.Show();
        Assert.Contains("Room_0\n            Empty_100011", screen);
        Assert.Contains("Gate_100251", screen);
        Assert.DoesNotContain("Room_1", screen);
    }

    /// <summary>
    /// A store that sells a stat takes its price and raises the stat by 80% to 100% of its value
    /// on each purchase, says so in a tip, and refuses once it has sold its maxLevel.
    /// </summary>
    [Fact]
    public void StatStoreRaisesTheStatTellsItAndRefusesPastItsMaxLevel()
    {
        InGame.Play(InGame.NewGame);
        var healer = (TCStore)Actor(102007);
        healer.UnlockActor();
        InGame.Player.OnPickupMoney(100);
        for (int i = 1; i <= 3; i++)
        {
            float hpMax = InGame.Player.hpMax;
            Assert.True(healer.Clicked());
            Assert.InRange(InGame.Player.hpMax - hpMax, 16, 20);
            Assert.Equal(100 - 20 * i, InGame.Player.gold);
            Assert.Equal(i, healer.properties.level);
        }
        Assert.Contains("Message \"购买了生命：", InGame.Show());
        Assert.False(InGame.Player.player.TriggerStore(healer));
        Assert.Equal(40, InGame.Player.gold);
        Assert.Equal(TCActor.ActorStatus.Invalid, Cell(102007).status);
    }

    /// <summary>
    /// Weighted entries share one roll over [min, max) ranges, so exactly one of them runs; an entry
    /// without weight always runs. Self weights may not mix with shared ones, and an unknown
    /// script or weight refuses the entry.
    /// </summary>
    [Fact]
    public void ScriptWeightsShareOneRollBesideEntriesThatAlwaysRun()
    {
        InGame.Play(InGame.NewGame);
        var data = new TCScriptManager.ScriptData { scriptManager = TCScriptManager.Instance };
        Assert.True(data.AddScripte("CreateProperty:2|5|5"));
        Assert.True(data.AddScripte("CreateProperty:3|1|1:1"));
        Assert.True(data.AddScripte("CreateProperty:4|1|1:3"));
        Assert.Equal(4, data.totalWeight);
        Assert.Equal(new[] { 0, 1, 1, 4 }, new[] { data.scripts[1].weightMin, data.scripts[1].weightMax, data.scripts[2].weightMin, data.scripts[2].weightMax });
        void Refused(string script)
        {
            var other = new TCScriptManager.ScriptData { scriptManager = TCScriptManager.Instance };
            other.AddScripte("CreateGold:1:1");
            Assert.False(other.AddScripte(script));
        }
        Refused("CreateGold:1:1|2");
        Refused("Nothing:1");
        Refused("CreateGold:1:x");

        TCCombatProperty stats = InGame.Player.properties;
        float atk = stats.atk, def = stats.def, regen = stats.regen;
        for (int i = 0; i < 40; i++)
        {
            Assert.True(data.ExcuteScript(Actor(100250)));
        }
        stats = InGame.Player.properties;
        Assert.Equal(atk + 200, stats.atk);
        Assert.Equal(def + regen + 40, stats.def + stats.regen);
        Assert.InRange(stats.def - def, 4, 16);
    }

    /// <summary>
    /// The lottery rolls its eight prizes by weight (here 10, 5, 5, 3, 10, 5, 5, 10); the monster
    /// prize puts its monster on its cell with the player's level.
    /// </summary>
    [Fact]
    public void LotteryRollsByWeightAndItsMonsterTakesThePlayersLevel()
    {
        InGame.Play(InGame.NewGame);
        var cell = (TCCellLottery)Cell(100252);
        int[] counts = new int[8];
        for (int i = 0; i < 5300; i++)
        {
            counts[cell.lottery.Roll()]++;
        }
        int[] weights = cell.lottery.lotteryDetailConfig.scriptList.Select(d => d.weight).ToArray();
        for (int i = 0; i < 8; i++)
        {
            Assert.InRange(counts[i], weights[i] * 70, weights[i] * 130);
        }

        InGame.Player.AddExp(150);
        InGame.Do("wait 5");
        int monster = cell.lottery.lotteryDetailConfig.scriptList.FindIndex(d => d.scriptId == 204);
        cell.GetTriggerDetail(monster).ExcuteAwardScript();
        InGame.Do("wait 1");
        Assert.Contains("Monster_100253 [Icon/Actor/background]", InGame.Show());
        Assert.Equal(2, ((TCMonster)Actor(100253)).combat.level);
        Assert.Equal(InGame.Player.level, ((TCMonster)Actor(100253)).combat.level);
    }
}
