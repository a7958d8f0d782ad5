/*
 * Loads sound clips from Resources the first time they are asked for and keeps them for reuse,
 * grouped into small holder classes by where they are played. Groups with a single instance are
 * built lazily by their getter and stored in a field. Groups that vary by id, cell type or name
 * are cached in dictionaries keyed by that value. Every load goes through Resources.Load, which
 * returns null for a missing asset, so absent clips end up as null fields or cached null entries
 * rather than exceptions.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 音频管理
/// </summary>
public class TCAudioManager : Singleton<TCAudioManager> {
    /// <summary>
    /// Hover and click clips for one button style id, filled by LoadButtonAudioResource and cached
    /// in m_ButtonAudioDict.
    /// </summary>
    public class ButtonAudio {
        public AudioClip    pointEnter;
        public AudioClip    click;
    }

    /// <summary>
    /// Opening clip for one window style id, filled by LoadWindowAudioResource with a fallback to
    /// style 0.
    /// </summary>
    public class WindowAudio {
        public AudioClip    open;
    }
    
    /// <summary>
    /// Clips for one cell type; GetCellAudio always leaves finish null and fills lotterySelect only
    /// for lottery cells.
    /// </summary>
    public class CellAudio {
        public AudioClip    born;
        public AudioClip    invalidClick;
        public AudioClip    unlock;
        public AudioClip    click;
        public AudioClip    finish;
        public AudioClip    invalid;
        public AudioClip    lotterySelect;
    }

    public class PickupAudio {
        public AudioClip    gold;
        public AudioClip    exp;
        public AudioClip    item;
        public AudioClip    equip;
    }

    public class BuffAudio {
        public AudioClip    buff;
        public AudioClip    debuff;

        /// <summary>
        /// Clips already requested through others, keyed by id; a missing asset is stored as null,
        /// so later calls for that id return null without calling Resources again.
        /// </summary>
        private Dictionary<int, AudioClip> m_others = new Dictionary<int, AudioClip>();

        /// <summary>
        /// Loads buffPath plus the id the first time an id is requested, for example id 12 loads
        /// Audio/Buff/12, and returns the cached clip on every later call.
        /// </summary>
        public AudioClip others(int id) {
            if(m_others.ContainsKey(id)) {
                return m_others[id];
            }
            else {
                AudioClip clip = Resources.Load<AudioClip>(buffPath + id);
                m_others.Add(id, clip);
                return clip;
            }
        }
    }

    public class ItemAudio {
        public AudioClip    hurt;
        public AudioClip    cure;
        public AudioClip    failed;

        /// <summary>
        /// Separate cache from BuffAudio, so an id requested through both holders is loaded once
        /// for each.
        /// </summary>
        private Dictionary<int, AudioClip> m_others = new Dictionary<int, AudioClip>();

        /// <summary>
        /// Looks up the id in this holder's own cache and loads it only on a miss, storing even a
        /// null result.
        /// </summary>
        public AudioClip others(int id) {
            if(m_others.ContainsKey(id)) {
                return m_others[id];
            }
            else {
                AudioClip clip = Resources.Load<AudioClip>(buffPath + id);
                m_others.Add(id, clip);
                return clip;
            }
        }
    }

    public class RollTheCellAudio {
        public AudioClip    roll;
        public AudioClip    pass;
        public AudioClip    win;
    }

    public class WarningAudio {
        public AudioClip    gold;
        public AudioClip    attrPoint;
        public AudioClip    die;
    }

    public class BgmAudio {
        public AudioClip    title;
        public AudioClip    battle;
    }

    public class PlayerAudio {
        public AudioClip    levelUp;
        public AudioClip    itemCompose;
        public AudioClip    missionCompleted;
        public AudioClip    playerDie;
        public AudioClip    showStatistics;
    }

    #region 普通音频
    /// <summary>
    /// Resources-relative folder prefixes; each getter appends a file name, so Resources.Load
    /// receives paths such as Audio/Bgm/title.
    /// </summary>
    private const string path = "Audio/";
    private const string uiPath = "Audio/UI/";
    private const string cellPath = "Audio/Cell/";
    private const string pickupPath = "Audio/Pickup/";
    private const string buffPath = "Audio/Buff/";
    private const string itemPath = "Audio/Item/";
    private const string warningPath = "Audio/Warning/";
    private const string bgmPath = "Audio/Bgm/";
    private const string playerPath = "Audio/Player/";
    private const string otherPath = "Audio/Other/";
    private const string rollTheCellPath = "Audio/RollTheCell/";

    /// <summary>
    /// Single-instance groups, each null until its getter first runs.
    /// </summary>
    protected RollTheCellAudio m_RollTheCellAudio;
    private BuffAudio m_BuffAudio;
    private ItemAudio m_ItemAudio;
    private PickupAudio m_PickupAudio;
    private WarningAudio m_WarningAudio;
    private BgmAudio m_BgmAudio;
    private PlayerAudio m_PlayerAudio;

    #endregion

    #region 其它音频
    /// <summary>
    /// Clips under Audio/Other keyed by the exact name given to GetOtherAudio, null results
    /// included.
    /// </summary>
    protected Dictionary<string, AudioClip> m_OtherAudios = new Dictionary<string, AudioClip>();

    #endregion 

    #region UI音频

    /// <summary>
    /// Per-id and per-type caches; each entry is built once by its getter and is never replaced or
    /// removed.
    /// </summary>
    private Dictionary<int, ButtonAudio>    m_ButtonAudioDict = new Dictionary<int, ButtonAudio>();
    private Dictionary<int, WindowAudio>    m_WindowAudioDict = new Dictionary<int, WindowAudio>();
    private Dictionary<TCCell.CellType, CellAudio> m_CellAudioDict = new Dictionary<TCCell.CellType, CellAudio>();

    /// <summary>
    /// Builds the pickup group on the first call and returns the same instance on every later call.
    /// </summary>
    public PickupAudio GetPickupAudio()
    {
        if (m_PickupAudio == null)
        {
            m_PickupAudio = new PickupAudio();
            // This local path hides the class constant of the same name for the rest of the
            // method.
            string path = pickupPath + "Equip";
            m_PickupAudio.equip = Resources.Load<AudioClip>(path);
            path = pickupPath + "Item";
            m_PickupAudio.item = Resources.Load<AudioClip>(path);
            path = pickupPath + "Gold";
            m_PickupAudio.gold = Resources.Load<AudioClip>(path);
            path = pickupPath + "Exp";
            m_PickupAudio.exp = Resources.Load<AudioClip>(path);
        }
        return m_PickupAudio;
    }
  
    /// <summary>
    /// Builds a fresh ButtonAudio from the folder Button_&lt;id&gt; under Audio/UI without caching
    /// it; GetButtonAudio does the caching.
    /// </summary>
    private ButtonAudio LoadButtonAudioResource(int id) {
        ButtonAudio aud = new ButtonAudio();
        string path = uiPath + "Button_" + id;

        AudioClip clip1 = Resources.Load<AudioClip>(path + "/pointEnter");
        AudioClip clip2 = Resources.Load<AudioClip>(path + "/click");
        // If either clip is missing, click is reloaded from Button_0 even when this id has its own
        // click, while pointEnter keeps this id's result. For example, id 3 with only a click
        // asset ends up with a null pointEnter and Button_0's click.
        if(clip1 == null || clip2 == null) {
            path = uiPath + "Button_0" + "/click";
            clip2 = Resources.Load<AudioClip>(path);
        }
        aud.click = clip2;
        aud.pointEnter = clip1;
        return aud;
    }

    /// <summary>
    /// Loads Window/open_&lt;id&gt;; for example, id 5 with no open_5 asset falls back to open_0,
    /// and open stays null if that asset is missing too.
    /// </summary>
    private WindowAudio LoadWindowAudioResource(int id) {
        WindowAudio aud = new WindowAudio();
        string path = uiPath + "Window/open_" + id;

        AudioClip clip = Resources.Load<AudioClip>(path);
        if(clip == null) {
            path = uiPath + "Window/open_0";
            clip = Resources.Load<AudioClip>(path);
        }
        aud.open = clip;
        return aud;
    }
    /// <summary>
    /// Id 0 is the default and reads Button_0 directly; any other id is loaded once and then served
    /// from the dictionary.
    /// </summary>
    public ButtonAudio GetButtonAudio(int id = 0) {
        if(m_ButtonAudioDict.ContainsKey(id)) {
            return m_ButtonAudioDict[id];
        }
        else {
            ButtonAudio aud = LoadButtonAudioResource(id);
            m_ButtonAudioDict.Add(id, aud);
            return aud;
        }
    }

    /// <summary>
    /// Same load-once pattern as GetButtonAudio, keyed by window style id.
    /// </summary>
    public WindowAudio GetWindowAudio(int id = 0) {
        if(m_WindowAudioDict.ContainsKey(id)) {
            return m_WindowAudioDict[id];
        }
        else {
            WindowAudio aud = LoadWindowAudioResource(id);
            m_WindowAudioDict.Add(id, aud);
            return aud;
        }
    }

    /// <summary>
    /// Every cell type gets its own CellAudio instance, but born, invalidClick, unlock and invalid
    /// come from the same shared assets; only click and lotterySelect depend on the type.
    /// </summary>
    public CellAudio GetCellAudio(TCCell.CellType type) {
        if(m_CellAudioDict.ContainsKey(type)) {
            return m_CellAudioDict[type];
        }
        else {
            CellAudio aud = new CellAudio();
            string path = string.Empty;
            path = cellPath + "born";
            aud.born = Resources.Load<AudioClip>(path);
            path = cellPath + "invalid_click";
            aud.invalidClick = Resources.Load<AudioClip>(path);
            path = cellPath + "unlock";
            aud.unlock = Resources.Load<AudioClip>(path);
            aud.finish = null;
            path = cellPath + "invalid";
            aud.invalid = Resources.Load<AudioClip>(path);

            // Picks the type-specific click asset, for example Task loads Audio/Cell/click_task;
            // any type not listed here gets click_easterEgg.
            switch(type) {
                case TCCell.CellType.Monster: {
                    path = cellPath + "click_monster";
                } break;
                case TCCell.CellType.Store: {
                    path = cellPath + "click_store";
                } break;
                case TCCell.CellType.Task: {
                    path = cellPath + "click_task";
                } break;
                case TCCell.CellType.Lottery: {
                    path = cellPath + "click_lottery";
                } break;
                case TCCell.CellType.Gate: {
                    path = cellPath + "click_gate";
                } break;
                default: {
                    path = cellPath + "click_easterEgg";
                } break;
            }      
            aud.click = Resources.Load<AudioClip>(path);
            if(type == TCCell.CellType.Lottery) {
                path = cellPath + "lotterySelect";
                aud.lotterySelect = Resources.Load<AudioClip>(path);
            }
            // Cached after the first build, so later calls for this type return the same object
            // without loading again.
            m_CellAudioDict.Add(type, aud);
            return aud;
        }
    }

    /// <summary>
    /// Lazily builds the warning group once; the same pattern is used by the bgm, player, buff and
    /// item getters below.
    /// </summary>
    public WarningAudio GetWarningAudio() {
        if(m_WarningAudio == null) {
            m_WarningAudio = new WarningAudio();
            m_WarningAudio.gold = Resources.Load<AudioClip>(warningPath + "gold");
            m_WarningAudio.attrPoint = Resources.Load<AudioClip>(warningPath + "attrPoint");
            m_WarningAudio.die = Resources.Load<AudioClip>(warningPath + "die");
        }
        return m_WarningAudio;
    }
    public BgmAudio GetBgmAudio() {
        if(m_BgmAudio == null) {
            m_BgmAudio = new BgmAudio();
            m_BgmAudio.title = Resources.Load<AudioClip>(bgmPath + "title");
            m_BgmAudio.battle = Resources.Load<AudioClip>(bgmPath + "battle");
        }
        return m_BgmAudio;
    }

    public PlayerAudio GetPlayerAudio() {
        if(m_PlayerAudio == null) {
            m_PlayerAudio = new PlayerAudio();
            m_PlayerAudio.levelUp = Resources.Load<AudioClip>(playerPath + "levelUp");
            m_PlayerAudio.itemCompose = Resources.Load<AudioClip>(playerPath + "itemCompose");
            m_PlayerAudio.missionCompleted = Resources.Load<AudioClip>(playerPath + "missionCompleted");
            m_PlayerAudio.playerDie = Resources.Load<AudioClip>(playerPath + "playerDie");
            m_PlayerAudio.showStatistics = Resources.Load<AudioClip>(playerPath + "showStatistics");
        }
        return m_PlayerAudio;
    }

    /// <summary>
    /// Only the fixed buff and debuff clips are loaded here; per-id clips load later through
    /// BuffAudio.others.
    /// </summary>
    public BuffAudio GetBuffAudio() {
        if(m_BuffAudio == null) {
            m_BuffAudio = new BuffAudio();
            m_BuffAudio.buff = Resources.Load<AudioClip>(buffPath + "buff");
            m_BuffAudio.debuff = Resources.Load<AudioClip>(buffPath + "deBuff");
        }
        return m_BuffAudio;
    }

    public ItemAudio GetItemAudio() {
        if(m_ItemAudio == null) {
            m_ItemAudio = new ItemAudio();
            m_ItemAudio.hurt = Resources.Load<AudioClip>(itemPath + "hurt");
            m_ItemAudio.cure = Resources.Load<AudioClip>(itemPath + "cure");
            m_ItemAudio.failed = Resources.Load<AudioClip>(itemPath + "failed");
        }
        return m_ItemAudio;
    }
    #endregion

    /// <summary>
    /// Loads from Audio/Other by name on the first request and caches the result, including null
    /// for a missing asset, so a missing name never triggers a second load.
    /// </summary>
    public AudioClip GetOtherAudio(string name) {
        if(m_OtherAudios.ContainsKey(name)) {
            return m_OtherAudios[name];
        }
        AudioClip audio = Resources.Load<AudioClip>(otherPath + name);
        m_OtherAudios.Add(name, audio);
        return audio;
    }

    /// <summary>
    /// Lazily builds the roll-game group on the first call and returns the stored instance
    /// afterwards.
    /// </summary>
    public RollTheCellAudio GetRollTheCell() {
        if(m_RollTheCellAudio == null) {
            m_RollTheCellAudio = new RollTheCellAudio();
            m_RollTheCellAudio.roll = Resources.Load<AudioClip>(rollTheCellPath + "Roll");
            m_RollTheCellAudio.pass = Resources.Load<AudioClip>(rollTheCellPath + "Pass");
            m_RollTheCellAudio.win = Resources.Load<AudioClip>(rollTheCellPath + "Win");
        }
        return m_RollTheCellAudio;
    }

}
