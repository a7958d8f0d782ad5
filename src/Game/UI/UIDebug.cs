/*
 * Cheat panel window. afterCreate fills a dropdown with ten commands. ClickDropdown records the
 * chosen index and resets both input fields to "0". OnOk runs the command for that index, using
 * the numbers typed into the two fields. Only the integer index links a dropdown option to its
 * branch in OnOk, so the order in which options are added must match the order of the branches. A
 * target of 0 means the local player: the buff command also accepts a monster config id, while the
 * stat commands do nothing for any other target.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game.UI
{
    public class UIDebug : UIWindow
    {
        // Private Variables
        private Dropdown m_Dropdown;
        private InputField m_Input;
        private InputField m_TargetInput;

        /// <summary>
        /// Index of the selected dropdown option. It stays -1 until afterCreate sets it to 0, and
        /// no branch of OnOk matches -1.
        /// </summary>
        private int m_curIndex = -1;
        // Regist
        protected override void regWndFunction()
        {
            // Only the child named "Button" is wired; pressing it runs whichever command
            // m_curIndex currently selects.
            _registerEvent(UIEventProcess.UIEvent.Click, "Button", OnOk);
        }

        protected override void afterCreate()
        {
            m_Dropdown = GetChildComponent<Dropdown>("Dropdown");
            m_Input = GetChildComponent<InputField>("InputField");
            m_TargetInput = GetChildComponent<InputField>("TargetInput");

            // Option labels in order: add item, add buff, add attack, add all attributes, add
            // attribute points, raise max HP, raise max action points, add experience, add gold,
            // clear the level. Their positions 0 to 9 are the indexes OnOk tests.
            Dropdown.OptionData item1 = new Dropdown.OptionData();
            item1.text = "添加物品";

            Dropdown.OptionData item2 = new Dropdown.OptionData();
            item2.text = "添加Buff";

            Dropdown.OptionData item3 = new Dropdown.OptionData();
            item3.text = "增加攻击力";

            Dropdown.OptionData item4 = new Dropdown.OptionData();
            item4.text = "增加所有属性";

            Dropdown.OptionData item5 = new Dropdown.OptionData();
            item5.text = "增加属性点";

            Dropdown.OptionData item6 = new Dropdown.OptionData();
            item6.text = "增加生命上限";

            Dropdown.OptionData item7 = new Dropdown.OptionData();
            item7.text = "增加行动力上限";

            Dropdown.OptionData item8 = new Dropdown.OptionData();
            item8.text = "增加经验";

            Dropdown.OptionData item9 = new Dropdown.OptionData();
            item9.text = "增加金币";

            Dropdown.OptionData item10 = new Dropdown.OptionData();
            item10.text = "通关";

            // Clearing first drops any options authored on the prefab, so the first added option
            // sits at index 0 and the branches in OnOk line up exactly.
            m_Dropdown.options.Clear();
            m_Dropdown.options.Add(item1);
            m_Dropdown.options.Add(item2);
            m_Dropdown.options.Add(item3);
            m_Dropdown.options.Add(item4);
            m_Dropdown.options.Add(item5);
            m_Dropdown.options.Add(item6);
            m_Dropdown.options.Add(item7);
            m_Dropdown.options.Add(item8);
            m_Dropdown.options.Add(item9);
            m_Dropdown.options.Add(item10);
            // onValueChanged fires only when the selection changes, so the initially shown first
            // option never reaches ClickDropdown. That is why m_curIndex is set to 0 by hand
            // below.
            m_Dropdown.onValueChanged.AddListener(ClickDropdown);

            m_Dropdown.RefreshShownValue();
            m_curIndex = 0;

        }

        protected override bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
        {
            return true;
        }

        protected override void beforeClose()
        {
            
        }

        private void OnOk(GameObject obj, BaseEventData evenData)
        {
            // Index 0 reads only m_Input, as an item config id. A created item goes to the bag,
            // and a null result shows a tip naming the id.
            if(m_curIndex == 0)
            {
                // int.Parse throws on text that is not an integer, so the command is abandoned
                // before anything is created.
                int itemId = int.Parse(m_Input.text);
                TCItemInstance item = Singleton<TCItemManager>.Instance.CreateItemInstance(itemId);
                if (item != null)
                {
                    // 物品去到背包
                    Singleton<TCItemQueue>.Instance.AddItemInstance(item, TCItemQueue.ItemPosition.Bag);
                }
                else
                {
                    UIManager.OpenTips("添加物品：" + (itemId) + "失败", 3);
                }
            }
            else if( m_curIndex == 1)
            {
                int buffId = int.Parse(m_Input.text);
                // Target 0 buffs the player. Any other value is looked up as an actor config id,
                // and the buff is applied only if that actor is a TCMonster.
                int targetId = int.Parse(m_TargetInput.text);

                if(targetId == 0)    // 给自己buff添加
                {
                    TCPlayer player = Singleton<TCPlayerManager>.Instance.player;

                    TCBuffInstance buff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(buffId);
                    if (buff != null)
                    {
                        Singleton<TCBuffQueue>.Instance.AddPlayerBuff(buff, player);
                    }
                    else
                    {
                        UIManager.OpenTips("添加buff：" + (buffId) + "失败", 3);
                    }
                }
                else    // 给anget添加buff
                {
                    TCActor actor = Singleton<TCActorManager>.Instance.GetActorByConfigId(targetId);
                    if(actor != null)
                    {
                        // The as-cast yields null for actors that are not monsters, and these get
                        // the same "target not found" tip as an id with no actor.
                        TCMonster monster = actor as TCMonster;
                        if(monster != null)
                        {
                            TCBuffInstance buff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(buffId);
                            if (buff != null)
                            {
                                Singleton<TCBuffQueue>.Instance.AddMonsterBuff(monster, buff);
                            }
                            else
                            {
                                UIManager.OpenTips("添加buff：" + (buffId) + "失败", 3);
                            }
                        }
                        else
                        {
                            UIManager.OpenTips("添加buff：" + (buffId) + "失败，找不到对象：" + targetId, 3);
                        }
                    }
                    else
                    {
                        UIManager.OpenTips("添加buff：" + (buffId) + "失败，找不到对象：" + targetId, 3);
                    }
                }
            }
            else if(m_curIndex == 2)
            {
                int atk = int.Parse(m_Input.text);
                // For indexes 2 through 8, a non-zero target is parsed but no branch handles it,
                // so the command has no effect.
                int targetId = int.Parse(m_TargetInput.text);

                if (targetId == 0)
                {
                    // 增加攻击力
                    TCCombatPlayer combat = Singleton<TCPlayerManager>.Instance.player.combat;

                    // A fresh TCCombatProperty carries only the fields set here. For example,
                    // typing 10 passes atk 10 to AddExternProperties with every other field left
                    // at its default.
                    TCCombatProperty cp = new TCCombatProperty();
                    cp.atk = atk;
                    combat.AddExternProperties(cp);
                }
            }
            else if (m_curIndex == 3)
            {
                int value = int.Parse(m_Input.text);
                int targetId = int.Parse(m_TargetInput.text);

                if (targetId == 0)
                {
                    // 增加所有属性
                    TCCombatPlayer combat = Singleton<TCPlayerManager>.Instance.player.combat;

                    // All five stats get the same number. Input 5 yields atk, hpMax, staMax, def
                    // and regen of 5 each, in one property object.
                    TCCombatProperty cp = new TCCombatProperty();
                    cp.atk = value;
                    cp.hpMax = value;
                    cp.staMax = value;
                    cp.def = value;
                    cp.regen = value;
                    combat.AddExternProperties(cp);
                }
            }
            else if (m_curIndex == 4)
            {
                int count = int.Parse(m_Input.text);
                int targetId = int.Parse(m_TargetInput.text);

                if (targetId == 0)
                {
                    // 增加属性点
                    TCPlayer player = Singleton<TCPlayerManager>.Instance.player;

                    // Unlike the stat commands, attribute points are granted through
                    // attributePoint.AddTotalPoint instead of a TCCombatProperty.
                    player.combat.attributePoint.AddTotalPoint(count);
                }
            }
            else if (m_curIndex == 5)
            {
                int hp = int.Parse(m_Input.text);
                int targetId = int.Parse(m_TargetInput.text);

                if (targetId == 0)
                {
                    // 增加生命值上线
                    TCCombatPlayer combat = Singleton<TCPlayerManager>.Instance.player.combat;

                    TCCombatProperty cp = new TCCombatProperty();
                    cp.hpMax = hp;
                    combat.AddExternProperties(cp);
                }
            }
            else if (m_curIndex == 6)
            {
                int sta = int.Parse(m_Input.text);
                int targetId = int.Parse(m_TargetInput.text);

                if (targetId == 0)
                {
                    // 增加行动力上限
                    TCCombatPlayer combat = Singleton<TCPlayerManager>.Instance.player.combat;

                    TCCombatProperty cp = new TCCombatProperty();
                    cp.staMax = sta;
                    combat.AddExternProperties(cp);
                }
            }
            else if (m_curIndex == 7)
            {
                int exp = int.Parse(m_Input.text);
                int targetId = int.Parse(m_TargetInput.text);

                if (targetId == 0)
                {
                    // 增加经验
                    TCCombatPlayer combat = Singleton<TCPlayerManager>.Instance.player.combat;
                    combat.AddExp(exp);
                }
            }
            else if (m_curIndex == 8)
            {
                int count = int.Parse(m_Input.text);
                int targetId = int.Parse(m_TargetInput.text);

                if (targetId == 0)
                {
                    // 增加金钱
                    TCCombatPlayer combat = Singleton<TCPlayerManager>.Instance.player.combat;
                    combat.OnPickupMoney(count);
                }
            }
            else if (m_curIndex == 9)
            {
                // Index 9 ignores both fields. Each boss id of the current chapter's current level
                // is resolved to an actor, and every one that is a TCMonster is killed with
                // Die(null, true). Ids with no actor are skipped, because casting null gives null.
                foreach (int bossId in Singleton<TCChapterManager>.Instance.curChapter.curLevel.bossId)
                {
                    TCActor actor = Singleton<TCActorManager>.Instance.GetActorByConfigId(bossId);
                    TCMonster monster = actor as TCMonster;
                    if (monster != null)
                    {
                        monster.combat.Die(null, true);
                    }
                }
            }
        }

        private void ClickDropdown(int index)
        {
            // Both fields are set back to "0" on every selection change. This means each command
            // starts with the player as target and with numbers int.Parse accepts.
            m_Input.text = "0";
            m_TargetInput.text = "0";
            m_curIndex = index;
        }
    }
}
