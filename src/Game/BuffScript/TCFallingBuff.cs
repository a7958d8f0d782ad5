/*
 * Links a dying monster to a target monster. The parameter is the target's config id, and
 * Initialize finds that target along with the holder's cell. When the holder dies, a soul icon
 * flies from the holder's cell to the target's cell. On arrival, the target's TCSoulPowerBuff gets
 * AddSoul. The target buff is looked up lazily and cached once found.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.BuffScript
{
    /// <summary>
    /// 坠落 BUFF 效果：
    /// 怪物死亡后，向参数指定的目标怪物飞出一个灵魂图标，
    /// 到达后为目标怪物身上的灵魂之力 buff 增加灵魂
    /// </summary>
    public class TCFallingBuff : TCBuffScript, TCCombat.ICombatAction
    {
        int m_TargetId;
        protected TCSoulPowerBuff m_TargetMonsterBuff;
        TCMonster m_TargetMonster;
        TCCell m_MonsterCell;

        public TCFallingBuff(TCBuffInstance buff) : base(buff)
        {
            // A parameter that is not an integer makes int.Parse throw.
            m_TargetId = int.Parse(buff.config.param);
        }
        
        protected TCSoulPowerBuff targetMonsterBuff
        {
            get
            {
                if (m_TargetMonsterBuff == null)
                {
                    // Looks for buff 4 on the target. When it is absent, this logs and returns
                    // null, and the next read searches again.
                    TCBuffInstance bi = Singleton<TCBuffQueue>.Instance.GetMonsterBuff(m_TargetMonster.combat, 4);
                    if(bi!=null)
                    {
                        m_TargetMonsterBuff = bi.buffScript as TCSoulPowerBuff;
                    }
                    else
                    {
                        Debug.LogError("怪物" + m_TargetId + "身上没有buff 4");
                    }
                }
                return m_TargetMonsterBuff;
            }
        }

        public override void Initialize()
        {
            m_TargetMonster = Singleton<TCActorManager>.Instance.GetActorByConfigId(m_TargetId) as TCMonster;
            // A missing target is only logged, and Initialize carries on.
            if(m_TargetMonster == null)
            {
                Debug.LogError("找不到目标怪物：" + m_TargetId);
            }
            // The holder's cell is captured here and used as the flight's start when the holder
            // dies.
            m_MonsterCell = (actor as TCCombatMonster).monster.cell;
            actor.RegisterActionListener(TCCombat.CombatAction.Die, this); 
            base.Initialize();
        }

        public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
        {
            if (action == TCCombat.CombatAction.Die)
            {
                // Example: a cell 200 wide and 100 high moves the start 100 right and 50 down from
                // its transformed position.
                Vector2 src = m_MonsterCell.transform.TransformDirection(m_MonsterCell.transform.position);
                src.x += m_MonsterCell.width * 0.5f;
                src.y -= m_MonsterCell.height * 0.5f;
                Sprite sp = Singleton<TCIconManager>.Instance.CreateActorIconSprite(10032);
                
                // targetMonsterBuff is read here to pass AddSoul as the callback run on arrival.
                TCMonsterEatOther.Create(src, m_TargetMonster.cell.rectTransform, sp, new Vector2(100, 100),
                    TCMonsterEatOther.ScaleModel.None, 0.03f, targetMonsterBuff.AddSoul, null);
            }
        }

        

        protected override void _onOperateBuff()
        {
            
        }
        
        protected override void _onInvalid()
        {
            
        }

        protected override void _onDestroy()
        {
            actor.UnregisterActionListener(this);
            base._onDestroy();
        }
    }
}
