/*
 * Base for buff effects. It holds the buff instance and its round counter, and it defines the
 * apply and undo steps that subclasses fill in. Initialize calls TriggerBuff, which runs
 * OperateBuff and then PlayerEffect for visuals and sound. OperateBuff runs the subclass's
 * _onOperateBuff, skipping it once the instance is invalid, and then refreshes the holder's
 * properties. InvaildBuff runs _onInvalid and then refreshes properties. NextRound advances the
 * round and invalidates the instance once the duration is passed, and Destory runs _onDestroy,
 * where subclasses drop their listeners.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.BuffScript
{
    /// <summary>
    /// buff效果基类
    /// </summary>
    public class TCBuffScript
    {
        protected TCBuffInstance m_Buff;
        //当前效果维持的轮数
        protected int m_DurationRound;
        //当前是第几轮，从第1轮开始
        protected int m_CurRound;

        /// <summary>
        /// Reads the duration from config, where -1 means the buff never runs out; rounds are
        /// counted from 1.
        /// </summary>
        public TCBuffScript(TCBuffInstance buff)
        {
            m_Buff = buff;
            m_DurationRound = config.durationRound;
            m_CurRound = 1;
        }

        public TCBuffConfig config
        {
            get
            {
                return m_Buff.config;
            }
        }

        public int leftRound
        {
            get
            {
                // Example: a duration of 3 leaves 3 rounds in round 1 and 0 once NextRound moves
                // to round 4.
                if (m_DurationRound == -1)
                    return -1;
                return m_DurationRound - m_CurRound + 1;
            }
        }

        public bool invalid
        {
            get
            {
                return m_Buff.invalid;
            }
        }

        public TCCombat actor
        {
            get
            {
                return m_Buff.actor;
            }
        }

        public bool enable
        {
            get
            {
                if(m_DurationRound == -1)
                {
                    return true;
                }
                else
                {
                    return m_CurRound <= m_DurationRound;
                }
            }
        }

        public virtual string ParseDescripe()
        {
            return m_Buff.config.desc;
        }

        /// <summary>
        /// Replaces &lt;param1&gt;, &lt;param2&gt; and so on, in order, with the given strings,
        /// skipping any placeholder absent from desc. Example: desc "Atk +&lt;param1&gt;" with "4"
        /// gives "Atk +4".
        /// </summary>
        protected string ParseDescripe(params string[] param)
        {
            string descripe = m_Buff.config.desc;
            int i = 0;
            foreach (var str in param)
            {
                i++;
                string key = "<param"+i.ToString()+">";
                int index = descripe.IndexOf(key);
                if (index >= 0)
                {
                    descripe = descripe.Replace(key, str);
                }
            }

            return descripe;
        }

        /// <summary>
        /// 初始化buff效果
        /// </summary>
        public virtual void Initialize()
        {
            TriggerBuff();
        }

        protected void PlayerEffect()
        {
            TCCombatMonster monster = actor as TCCombatMonster;
            // A monster that is not unlocked gets neither effect nor sound, while a holder that is
            // not a monster plays them on the player.
            bool showBuff = false;
            //当前怪物解锁是才显示怪物buff
            if(monster != null && monster.monster.status == TCActor.ActorStatus.Unlock)
            {
                showBuff = true;
            }
            if (m_Buff.config.effectId > 0)
            {
                if(showBuff)
                {
                    monster.monster.PlayDamageEffect(m_Buff.config.effectId, m_Buff.config.effectLoop);
                }
                else if(monster == null)
                {
                    Singleton<TCPlayerManager>.Instance.player.PlayDamageEffect(m_Buff.config.effectId, m_Buff.config.effectLoop);
                }
                
            }
            if(monster != null)
            {
                if(monster.monster.cell != null)
                {
                    if(showBuff)
                    {
                        TCEffectAudioSource.MonsterTriggerBuff(monster.monster, m_Buff);
                    }
                }
            }
            else
            {
                TCEffectAudioSource.PlayerTriggerBuff(m_Buff);
            }
        }

        /// <summary>
        /// PlayerEffect runs even when OperateBuff skipped the apply because the instance is
        /// invalid.
        /// </summary>
        public void TriggerBuff()
        {
            OperateBuff();
            PlayerEffect();
        }

        public void OperateBuff()
        {
            if(!invalid)
            {
                _onOperateBuff();
                actor.OnUpdateBuffProperties();
            }
        }

        protected virtual void _onOperateBuff()
        {

        }

        public void InvaildBuff()
        {
            Invalid();
        }

        private void Invalid()
        {
            _onInvalid();
            actor.OnUpdateBuffProperties();
        }

        protected virtual void _onInvalid()
        {
        }

        public bool NextRound()
        {
            m_CurRound++;
            // A duration of 0 or -1 never invalidates here. With a duration of 3, the call that
            // moves to round 4 invalidates through the instance, and enable then returns false.
            if(m_DurationRound > 0 && m_CurRound > m_DurationRound)
            {
                m_Buff.InvaildBuff();
            }
            //enable属性返回是否失效
            return enable;
        }

        public void Destory()
        {
            _onDestroy();
        }

        protected virtual void _onDestroy()
        {

        }
    }

}
