/*
 * Runs a boss in HP-driven phases with a summoned helper. In Status0, once HP falls below 90% of
 * max, it spawns actor 103161 on the cell looked up with 103089 and listens for that summon's
 * Round and Die actions. When the summon reaches round 5, an instance of item 1117 is dropped on
 * the summon's cell. In Status1, below 60% HP, MonsterAngry moves to Status2 and adds buff 1410.
 * Full HP in a later status, or the boss's death, calls Reset, which removes three buffs and
 * destroys the summon. Initialize must run before _onExcute, since m_MonsterCell is used there.
 */
using UnityEngine;

public class TCMonsterAI_103088:TCMonsterAI,TCCombat.ICombatAction
{
    //黄金战盔
    //战盔分2段血, 
    //限制回合为5
    private enum Status
    {
        Status0,
        Status1,
        Status2,   
    }

    /// <summary>
    /// Status0 until HP first drops below 90%, Status1 once the summon exists, Status2 after
    /// MonsterAngry; only Reset returns it to Status0.
    /// </summary>
    private Status m_Status;

    private TCCell m_MonsterCell;
    /// <summary>
    /// Set when the summon is created and cleared by the summon's Die action.
    /// </summary>
    private TCMonster m_WeaponMonster;
    public TCMonsterAI_103088(TCMonster monster, string param)
        : base(monster, param)
    {
        
    }

    override public void Initialize()
    {
        m_MonsterCell = Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(103089,false);
    }

    override public void OnMonsterDie()
    {
        //检测是否放入神仙水了,给玩家一瓶神仙水
        TCItemInstance item = Singleton<TCItemQueue>.Instance.GetItemInstanceByItemId(1117, TCItemQueue.ItemPosition.Bag);
        if( item != null)
        {
            Game.UI.UIMain uimain = Singleton<Game.UI.UIManager>.Instance.GetUI<Game.UI.UIMain>();
            Game.UI.UIImageItem memoryItem = uimain.GetImageItemByItem(item);
            Vector2 pos = memoryItem.transform.TransformDirection(memoryItem.transform.position);
            //显示飘字动画
            TCMonsterEatOther.Create(pos, monster.cell.rectTransform, memoryItem.Item.sprite,new Vector2(memoryItem.width,memoryItem.height),TCMonsterEatOther.ScaleModel.MaxToMin,0.03f);
            // The whole stack (item.count) is removed, so no copy of item 1117 stays in the bag
            // after the boss dies.
            Singleton<TCItemQueue>.Instance.RemoveItemInstance(item, item.count, TCItemQueue.ItemPosition.Bag, true);
        }
        // Buffs and the summon are cleared here as well, so they do not outlive the boss.
        Reset();
    }

    void Reset()
    {
        Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(monster, 1409);
        Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(monster, 1410);      //删除小宝弩头伤害debuff
        Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(monster, 1424);      //删除小宝弩头偷护甲buff
        m_Status = Status.Status0;
        if( m_WeaponMonster != null )
        {
            Singleton<TCActorManager>.Instance.DestroyActor(m_WeaponMonster);
        }
    }

    public void OnCombatAction(TCCombat.CombatAction action,TCCombat actor,TCCombat target,int damage = 0)
    {
        //检测到了
        if( action == TCCombat.CombatAction.Round )
        {
            // Only the summon's rounds are counted; Round actions from any other combatant are
            // ignored.
            if(m_WeaponMonster.combat == actor )
            {
                //开始算了
                if( m_WeaponMonster.combat.round == 5)
                {
                    //召唤小恩奖励系统物品
                    TCItemInstance item = TCItemManager.Instance.CreateItemInstance(1117);
                    Singleton<TCItemQueue>.Instance.AddItemInstanceToMap(item,m_WeaponMonster.cell);
                }
            }        
        }
        else if (TCCombat.CombatAction.Die == action)
        {
            // The listener is removed before the reference is dropped, so a dead summon sends no
            // further callbacks to this AI.
            m_WeaponMonster.combat.UnregisterActionListener(this);
            m_WeaponMonster = null;
        }
    }

    override protected void _onExcute()
    {
        //进入状态1
        if (m_Status == Status.Status0 && monster.hp < 0.9f * monster.combat.hpMax)
        {
            m_Status = Status.Status1;

            m_WeaponMonster = TCActorManager.Instance.CreateActor(103161, TCCell.CellType.Monster) as TCMonster;
            if (m_WeaponMonster != null)
            {
                m_MonsterCell.AttachActor(m_WeaponMonster);
                m_WeaponMonster.Initialize(true);
            }
            //绑定计数的监听器
            monster.OnTalk(4001, true, 8f);
            m_WeaponMonster.combat.RegisterActionListener(TCCombat.CombatAction.Round, this);
            m_WeaponMonster.combat.RegisterActionListener(TCCombat.CombatAction.Die, this);
        }
        else if(m_Status == Status.Status1 && monster.hp < 0.6f * monster.combat.hpMax)
        {
            //boo没吃
            if (Singleton<TCItemQueue>.Instance.GetItemInstanceByItemId(1117, TCItemQueue.ItemPosition.Bag) != null)
            {
                MonsterAngry();

            }
            else if (m_WeaponMonster != null)
            {
                //boo还剩10回合，还在释放
                if (TCBuffQueue.Instance.GetMonsterBuff(m_WeaponMonster, 1424) == null)
                {
                    //boo 释放随机uff
                    if (TCBuffQueue.Instance.GetMonsterBuff(monster, 1424) == null)
                    {
                        MonsterAngry();
                    }   
                }
            }
        }       
        else if (m_Status != Status.Status0 && monster.hp == monster.combat.hpMax)
        {
            Reset();
        }
    }

    void MonsterAngry()
    {
        // Any later call with HP at max rolls this back to Status0 through Reset.
        m_Status = Status.Status2;
        monster.OnTalk(4000, true, TCConfigLanguage.AIAttackTime);

        // The guard keeps buff 1410 from being stacked on repeated calls.
        if (TCBuffQueue.Instance.GetMonsterBuff(monster, 1410) == null)
        {
            TCBuffInstance buff = TCBuffManager.Instance.CreateBuffInstance(1410);
            TCBuffQueue.Instance.AddMonsterBuff(monster, buff);
        }
    }
}
