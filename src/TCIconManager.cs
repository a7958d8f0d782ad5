/*
 * Loads icon textures from Unity Resources and wraps them in sprites for cells, items, buffs,
 * cursors, lottery buttons and other UI pieces, shared through one singleton instance. Most public
 * methods build a resource path and hand it to CreateIconSprite. The path comes either from
 * GetIconPath, which joins an IconType folder with a numeric id, or from direct string
 * concatenation. CreateIconSprite loads the texture through CreateTexture and retries with the
 * default icon when it is missing. Frequently used sprites are cached in fields or dictionaries on
 * first request and returned from then on. The constructor preloads the two cell border sprites
 * and the cell background sprite.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game;

/// <summary>
/// One instance is shared through Singleton, so every cache below lives as long as that instance
/// and its sprites are reused, not rebuilt.
/// </summary>
public class TCIconManager : Singleton<TCIconManager>
{

    /// <summary>
    /// Selects the folder GetIconPath appends after Icon/; only some members have a case there, and
    /// the rest yield an empty path.
    /// </summary>
    public enum IconType
    {
        None,
        Skill,
        Equip,
        Head,
        Buff,
        Item,
        Common,
        Actor,
        RollTheCell,
        Transport,
        Cursor,
        Quality,
        Award
    }

    /// <summary>
    /// Cached cell sprites; each stays null until its Create method finds the texture, so a missing
    /// texture is looked up again on every call.
    /// </summary>
    protected Sprite m_CellBackground;
    protected Sprite m_CellBorder;
    protected Sprite m_CellBorder_Sel;
    protected Sprite m_CellLotteryBorder_1_Sel;
    protected Sprite m_CellLotteryBorder_2_Sel;
    protected Sprite m_MonsterAttackPlayer;
    protected Sprite m_MonsterAttackMonster;
    protected Sprite m_PickedItemSprite;
    /// <summary>
    /// Filled once, with an entry for every EquipQuality value, on the first
    /// CreateItemQualitySprite call.
    /// </summary>
    private Dictionary<TCItemCommon.EquipQuality, Sprite> m_ItemQuatilyList;
    protected Sprite m_ItemMarkSprite;
    protected Sprite m_ItemMaskSprite;

    protected LotteryButton m_LotteryStart;
    protected LotteryButton m_LotteryStop;
    protected Sprite m_LotteryMonster;

    protected MagicCircleSprite m_MagicCircleSprite;

    /// <summary>
    /// Folder fragments appended after Icon/; the quality fragment already carries the Icon/ prefix
    /// because _createEquipQualitySprite uses it as the whole path start.
    /// </summary>
    private string m_EquipQuality = "Icon/Quality/";
    private string m_EquipPath = "Equip/";
    private string m_SkillPath = "Skill/";
    private string m_ItemPath = "Item/";
    private string m_HeadPath = "Head/";
    private string m_BuffPath = "Buff/";
    private string m_Common = "Common/";
    private string m_ActorPath = "Actor/";
    private string m_RollTheCell = "RollTheCell/";
    private string m_TransportPath = "Transport/";
    private string m_CursorPath = "Cursor/";
    private string m_Award = "AwardIcon/";
    /// <summary>
    /// Award sprites by id, null results included, so a failed lookup is stored and not retried.
    /// </summary>
    private Dictionary<int, Sprite> m_AwardIconDict = new Dictionary<int, Sprite>();

    public TCIconManager()
    {
        // Preloads the selected border, border and background sprites into their cache fields; the
        // public Initialize below adds nothing to this.
        _initialize();
    }

    public void Initialize()
    {
    }

    private void _initialize()
    {
        CreateCellBorderSelectSprite();
        CreateCellBorderSprite();
        CreateCellBackgroundSprite();
    }

    /// <summary>
    /// Joins Icon/, the type's folder and the id, e.g. Equip with 12 gives Icon/Equip/12. None,
    /// RollTheCell, Cursor and Quality have no case and return an empty string; those sprites build
    /// their paths in their own methods.
    /// </summary>
    private string GetIconPath(IconType type, int iconId)
    {
        string path = "Icon/";
        switch (type)
        {
            case IconType.Equip:
                path += m_EquipPath;
                break;
            case IconType.Skill:
                path += m_SkillPath;
                break;
            case IconType.Head:
                path += m_HeadPath;
                break;
            case IconType.Buff:
                path += m_BuffPath;
                break;
			case IconType.Item:
                path += m_ItemPath;
                break;
            case IconType.Common:
				path += m_Common;
				break;
            case IconType.Actor:
				path += m_ActorPath ;
				break;
            case IconType.Transport:
                path += m_TransportPath;
                break;
            case IconType.Award:
                path += m_Award;
                break;
            default:
                return string.Empty;
        }
        path += iconId.ToString();
        return path;
    }

    public Sprite CreateCellBackgroundSprite()
    {
        if (m_CellBackground == null)
        {
            // Unlike the framed sprites below, the background is created without a sprite border,
            // only with the full texture rect and a centred pivot.
            Texture2D t = Resources.Load<Texture2D>("Icon/Actor/background");
            if (t != null)
            {
                m_CellBackground = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
            }
            else
            {
                return null;
            }
        }
        return m_CellBackground;
    }

    public Sprite CreateCellBorderSprite()
    {
        if (m_CellBorder == null)
        {
            Texture2D t = Resources.Load<Texture2D>("Icon/Actor/border");
            if (t != null)
            {
                // Pixels per unit 100, no extrusion, a tight mesh and TCCell.border as the sprite
                // border, so the frame's edges keep their size when the sprite is sliced.
                m_CellBorder = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f), 100f, 0, SpriteMeshType.Tight, TCCell.border);
            }
            else
            {
                // Nothing is cached on failure, so the next call tries the load again.
                return null;
            }
        }
        return m_CellBorder;
    }

    public Sprite CreateCellBorderSelectSprite()
    {
        if (m_CellBorder_Sel == null)
        {
            Texture2D t = Resources.Load<Texture2D>("Icon/Actor/border_sel");
            if (t != null)
            {
                m_CellBorder_Sel = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f), 100f, 0, SpriteMeshType.Tight, TCCell.border);
            }
            else
            {
                return null;
            }
        }
        return m_CellBorder_Sel;
    }

    public Sprite CreateMonsterAttackPlayer()
    {
        if (m_MonsterAttackPlayer == null)
        {
            Texture2D t = Resources.Load<Texture2D>("Icon/Actor/monster_Attack_Player");
            if (t != null)
            {
                // Uses the same border settings as the cell frames.
                m_MonsterAttackPlayer = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f), 100f, 0, SpriteMeshType.Tight, TCCell.border);
            }
            else
            {
                return null;
            }
        }
        return m_MonsterAttackPlayer;
    }

    public Sprite CreateMonsterAttackMonster()
    {
        if (m_MonsterAttackMonster == null)
        {
            Texture2D t = Resources.Load<Texture2D>("Icon/Actor/monster_Attack_Monster");
            if (t != null)
            {
                m_MonsterAttackMonster = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f), 100f, 0, SpriteMeshType.Tight, TCCell.border);
            }
            else
            {
                return null;
            }
        }
        return m_MonsterAttackMonster;
    }

    public Sprite CreateCellLotteryBorderSelectSprite_1()
    {
        if (m_CellLotteryBorder_1_Sel == null)
        {
            Texture2D t = Resources.Load<Texture2D>("Icon/Actor/lottery_border_sel_1");
            if (t != null)
            {
                m_CellLotteryBorder_1_Sel = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f), 100f, 0, SpriteMeshType.Tight, TCCell.border);
            }
            else
            {
                return null;
            }
        }
        return m_CellLotteryBorder_1_Sel;
    }

    public Sprite CreateCellLotteryBorderSelectSprite_2()
    {
        if (m_CellLotteryBorder_2_Sel == null)
        {
            Texture2D t = Resources.Load<Texture2D>("Icon/Actor/lottery_border_sel_2");
            if (t != null)
            {
                m_CellLotteryBorder_2_Sel = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f), 100f, 0, SpriteMeshType.Tight, TCCell.border);
            }
            else
            {
                return null;
            }
        }
        return m_CellLotteryBorder_2_Sel;
    }

    public Sprite CreateDefaulSprite()
    {
        return CreateIconSprite("Icon/default");
    }

    /// <summary>
    /// Loads a texture and wraps it at full size with a centred pivot. When the texture is missing
    /// it retries once with Icon/default, and the check for the word default stops the recursion
    /// because that path contains it. Any path containing default, such as a level name with that
    /// word, gets no fallback and yields null.
    /// </summary>
    public Sprite CreateIconSprite(string path)
    {
        Texture2D t = CreateTexture(path);
        if (t != null)
        {
            return Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
        }
        else if(path.IndexOf("default") < 0)
        {
            return CreateDefaulSprite();
        }
        else
        {
            return null;
        }
    }

    public Texture2D CreateTexture(string path)
    {
        // Resources.Load returns null for a missing asset, and the as cast gives null when the
        // asset is not a Texture2D, so callers see null in both cases.
        var t = Resources.Load(path);
        if (t != null)
        {
            Texture2D tex = t as Texture2D;
            return tex;
        }
        else
        {
            return null;
        }
    }

    public Sprite CreateItemSprite(TCItemCommon.ItemType itemType, int iconId)
    {
        string path = string.Empty;
        // Clothes, weapons, shoes and jewelry share the Equip folder, keys and normal items use
        // Item, and skill scrolls use Skill; any other item type keeps the empty path.
        if (itemType == TCItemCommon.ItemType.Clothes ||
            itemType == TCItemCommon.ItemType.Weapon ||
            itemType == TCItemCommon.ItemType.Shoe ||
            itemType == TCItemCommon.ItemType.Jewelry)
        {
            path = GetIconPath(IconType.Equip, iconId);
        }
		else if (itemType == TCItemCommon.ItemType.Keys || 
			itemType == TCItemCommon.ItemType.Normal)
        {
            path = GetIconPath(IconType.Item, iconId);
        }
		else if (itemType == TCItemCommon.ItemType.SkillScrolls)
		{
			path = GetIconPath(IconType.Skill, iconId);
		}
        return CreateIconSprite(path);
    }

    public Sprite CreatePlayerIconSprite(int deathTimes)
    {
        int level = 0;
        // The death count picks a head icon in steps: 0 to 3 gives 1, 4 to 5 gives 2, 6 to 7 gives
        // 3, 8 to 9 gives 4, and 10 or more gives 5. Negative counts also give 1, and 6 deaths
        // loads Icon/Head/3.
        if (deathTimes <= 3)
        {
            level = 1;
        }
        else if(deathTimes <= 5)
        {
            level = 2;
        }
        else if (deathTimes <= 7)
        {
            level = 3;
        }
        else if (deathTimes <= 9)
        {
            level = 4;
        }
        else
        {
            level = 5;
        }
        string path = GetIconPath(IconType.Head, level);
        return CreateIconSprite(path);
    }

    public Sprite CreateBuffIconSprite(int id)
    {
        string path = GetIconPath(IconType.Buff, id);
        return CreateIconSprite(path);
    }

    public Sprite CreateActorIconSprite(int id)
    {
        string path = GetIconPath(IconType.Actor, id);
        return CreateIconSprite(path);
    }

    public Sprite CreateRollTheCellSprite(int row, int col)
    {
        // Row and column are joined with a dash, e.g. row 2, column 3 gives Icon/RollTheCell/2-3.
        string path = "Icon/" + m_RollTheCell + row.ToString() + "-" + col.ToString();
        return CreateIconSprite(path);
    }

    public Sprite CreateRollTheCellBgSprite()
    {
        string path = "Icon/" + m_RollTheCell + "back";
        return CreateIconSprite(path);
    }

    public Sprite CreateRollTheCellButtonSprite()
    {
        string path = "Icon/" + m_RollTheCell + "button";
        return CreateIconSprite(path);
    }

    public Sprite CreateTransportSprite(int id)
    {
        string path = GetIconPath(IconType.Transport, id);
        return CreateIconSprite(path);
    }

    /// <summary>
    /// Returns a raw texture rather than a sprite and has no default fallback; a cursor type
    /// without a case returns null.
    /// </summary>
    public Texture2D CreateCursorTexture(TCCursorManager.CursorType type)
    {
        string path = "Icon/" + m_CursorPath;
        switch (type)
        {
            case TCCursorManager.CursorType.Normal:
                path += "normal";
                break;
            case TCCursorManager.CursorType.KeyGold:
                path += "keyGold";
                break;
            case TCCursorManager.CursorType.KeySilver:
                path += "keySliver";
                break;
            case TCCursorManager.CursorType.KeyDisable:
                path += "keyDisable";
                break;
            case TCCursorManager.CursorType.Attack:
                path += "attack";
                break;
            case TCCursorManager.CursorType.UseItem:
                path += "useItem";
                break;
            case TCCursorManager.CursorType.UseSkill:
                path += "useSkill";
                break;
            case TCCursorManager.CursorType.DragItem:
                path += "dragItem";
                break;
            case TCCursorManager.CursorType.DragMap:
                path += "dragMap";
                break;
            default:
                return null;
        }
        Texture2D t = CreateTexture(path);
        return t;
    }

    public Sprite CreateItemQualitySprite(TCItemCommon.EquipQuality quality)
    {
        // The first call builds one sprite per EquipQuality value. Values without a case in
        // _createEquipQualitySprite are stored as null.
        if (m_ItemQuatilyList == null)
        {
            m_ItemQuatilyList = new Dictionary<TCItemCommon.EquipQuality, Sprite>();
            foreach (TCItemCommon.EquipQuality q in Enum.GetValues(typeof(TCItemCommon.EquipQuality)))
            {
                m_ItemQuatilyList[q] = _createEquipQualitySprite(q);
            }
        }
        // A quality not defined in the enum, for example cast from an out-of-range int, is not a
        // key and makes the indexer throw KeyNotFoundException.
        return m_ItemQuatilyList[quality];
    }

    private Sprite _createEquipQualitySprite(TCItemCommon.EquipQuality quality)
    {
        // The path is Icon/Quality/ plus the quality name, e.g. Epic gives Icon/Quality/Epic.
        string path = m_EquipQuality;
        switch (quality)
        {
            case TCItemCommon.EquipQuality.Rare:
                path += "Rare";
                break;
            case TCItemCommon.EquipQuality.Epic:
                path += "Epic";
                break;
            case TCItemCommon.EquipQuality.Legend:
                path += "Legend";
                break;
            case TCItemCommon.EquipQuality.Normal:
                path += "Normal";
                break;
            default:
                return null;
        }
        Sprite t = CreateIconSprite(path);
        return t;
    }

    public Sprite CreateCommonItem(int id)
    {
        string path = GetIconPath(IconType.Common, id);
        return CreateIconSprite(path);
    }
    
    public Sprite CreateLevelBackground(string levelName)
    {
        return CreateIconSprite("Icon/LevelBackground/" + levelName);
    }

    public Sprite CreatePickedItemSprite()
    {
        // Cached after the first call; because CreateIconSprite falls back to the default icon,
        // the cache stays null only when the default is missing too.
        if (m_PickedItemSprite == null)
        {
            m_PickedItemSprite = CreateIconSprite("Icon/Common/PickedBg");
        }
        return m_PickedItemSprite;
    }
    public Sprite CreateAwardIconSprite(int id)
    {
        // Checking the key first keeps the Add below from throwing on a repeated id.
        if (m_AwardIconDict.ContainsKey(id))
        {
            return m_AwardIconDict[id];
        }
        Sprite re = CreateIconSprite(GetIconPath(IconType.Award, id));
        m_AwardIconDict.Add(id, re);
        return re;
    }

    public Sprite CreateNewItemMarkSprite()
    {
        if(m_ItemMarkSprite == null)
        {
            m_ItemMarkSprite = CreateIconSprite("Icon/Quality/Mark");
        }
        return m_ItemMarkSprite;
    }

	public Sprite CreateItemMaskSprite()
	{
		if (m_ItemMaskSprite == null)
		{
			m_ItemMaskSprite = CreateIconSprite("Icon/Quality/Mask");
		}
		return m_ItemMaskSprite;
	}

	public Sprite CreateHotKeySprite(KeyCode key)
	{
		// KeyCode.ToString gives the enum member name, e.g. KeyCode.Alpha1 gives
		// Icon/ImageItem/hotKey_Alpha1.
		string fileName = "Icon/ImageItem/hotKey_" + key.ToString();
		return CreateIconSprite(fileName);
	}

    public LotteryButton CreateLotteryButtonStart()
    {
        // Built once, with start_1 to start_4 filling the normal, hightline, pressed and disable
        // fields in that order; each state falls back to the default icon on its own.
        if(m_LotteryStart == null)
        {
            string path = "Icon/" + m_ActorPath + "Lottery/";
            m_LotteryStart = new LotteryButton();
            m_LotteryStart.normal = CreateIconSprite(path + "start_1");
            m_LotteryStart.hightline = CreateIconSprite(path + "start_2");
            m_LotteryStart.pressed = CreateIconSprite(path + "start_3");
            m_LotteryStart.disable = CreateIconSprite(path + "start_4");
        }
        return m_LotteryStart;
    }

    public LotteryButton CreateLotteryButtonStop()
    {
        if(m_LotteryStop == null)
        {
            string path = "Icon/" + m_ActorPath + "Lottery/"; 
            m_LotteryStop = new LotteryButton();
            m_LotteryStop.normal = CreateIconSprite(path + "Stop_1");
            m_LotteryStop.hightline = CreateIconSprite(path + "Stop_2");
            m_LotteryStop.pressed = CreateIconSprite(path + "Stop_3");
            m_LotteryStop.disable = CreateIconSprite(path + "Stop_4");
        }
        return m_LotteryStop;
    }

    public Sprite CreateLotteryButtonMonster()
    {
        if(m_LotteryMonster == null)
        {
            string path = "Icon/" + m_ActorPath + "Lottery/";
            m_LotteryMonster = CreateIconSprite(path + "Monster");
        }
        return m_LotteryMonster;
    }

	/// <summary>
	/// Holds one sprite per button state; filled by CreateLotteryButtonStart and
	/// CreateLotteryButtonStop.
	/// </summary>
	public class LotteryButton
	{
		public Sprite normal;
		public Sprite hightline;
		public Sprite pressed;
		public Sprite disable;
	}

    public Sprite CreateActorDialogueSprite(int id)
	{
		string path = "Icon/ActorDialogue/" + id.ToString();
		return CreateIconSprite(path);
	}

    public class MagicCircleSprite
    {
        public Sprite magicCircleSprite;
        public Sprite magicCircleSpriteSel;
        public Sprite line;
    }

    public MagicCircleSprite CreateMagicCircle()
    {
        // Built once, holding the circle, its selected form and the line sprite, all from paths
        // that begin with the Actor folder fragment.
        if (m_MagicCircleSprite == null)
        {
            m_MagicCircleSprite = new MagicCircleSprite();
            string path = m_ActorPath + "MagicCircle";
            m_MagicCircleSprite.magicCircleSprite = CreateIconSprite(path);
            path = m_ActorPath + "MagicCircle_Sel";
            m_MagicCircleSprite.magicCircleSpriteSel = CreateIconSprite(path);
            path = m_ActorPath + "MagicCircle_Line";
            m_MagicCircleSprite.line = CreateIconSprite(path);
        }
        return m_MagicCircleSprite;
    }
}
