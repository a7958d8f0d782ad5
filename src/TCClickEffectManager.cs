/*
 * Builds animated click-effect frame lists at startup from a CSV that pairs each effect folder
 * name with its frame count. Initialze must run as a coroutine before any getter is used:
 * LoadConfig fills the name-to-count table, then the sprite loader turns each folder's numbered
 * textures into sprites. Folders whose names contain UnderAttack or Normal become random variants,
 * and every other folder maps to a ClickType by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TCClickEffectManager : Singleton<TCClickEffectManager> {
    public enum ClickType {
        Normal,
        UnderAttack,
        ItemHurt,
        ItemCure,
        Explode,
        CallMonster,
        Poison,
        Burning,
        Crit,
}

    private Dictionary<ClickType, List<Sprite>> m_Sprites = new Dictionary<ClickType, List<Sprite>>();
    /// <summary>
    /// Variant frame lists; the random getters below index only 0 to 2, so each of these needs at
    /// least three entries, or indexing throws.
    /// </summary>
    private List<List<Sprite>> m_UnderAttackSprites = new List<List<Sprite>>();
    private List<List<Sprite>> m_NormalClickSprites = new List<List<Sprite>>();

    /// <summary>
    /// Effect folder name to frame count, read from ActorClickEffect.csv.
    /// </summary>
    private Dictionary<string, int> m_ClickEffectConfigDict = new Dictionary<string, int>();

    public List<Sprite> underAttackSprites {
        get {
            // The int overload of Random.Range excludes its upper bound, so this picks variant 0,
            // 1 or 2.
            int index = Random.Range(0, 3);
            return m_UnderAttackSprites[index];
        }
    }

    public List<Sprite> normalClick {
        get {
            int index = Random.Range(0, 3);
            return m_NormalClickSprites[index];
        }
    }

    /// <summary>
    /// Uses the dictionary indexer, so it throws KeyNotFoundException if no ItemHurt folder was
    /// loaded; GetEffectSpriteList returns null instead.
    /// </summary>
    public List<Sprite> itemHurt {
        get {
            return m_Sprites[ClickType.ItemHurt];
        }
    }
    public List<Sprite> itemCure {
        get {
            return m_Sprites[ClickType.ItemCure];
        }
    }
    public List<Sprite> explode {
        get {
            return m_Sprites[ClickType.Explode];
        }
    }

    public List<Sprite> GetEffectSpriteList(ClickType type) {
        if(type == ClickType.UnderAttack) {
            return underAttackSprites;
        }
        else if(type == ClickType.Normal) {
            return normalClick;
        }
        else if(m_Sprites.ContainsKey(type)) {
            return m_Sprites[type];
        }
        return null;
    }

    public IEnumerator Initialze() {
        LoadConfig();
        yield return LoadSprite();
    }

    private void LoadConfig() {

        CsvReader reader = new CsvReader("Config/ActorClickEffect.csv", true);
        if(reader.IsCanRead()) {
            // The initial ReadLine advances past the first row before the loop reads name and
            // frame-count pairs; a repeated name keeps its first count.
            reader.ReadLine();
            while(reader.IsCanRead()) {
                string id = reader.ReadString(null);
                // A count of -1 or lower makes the frame loop in LoadUnderAttackSprite run zero
                // times, leaving an empty list.
                int count = reader.ReadInt(-1);
                if(!m_ClickEffectConfigDict.ContainsKey(id)) {
                    m_ClickEffectConfigDict.Add(id, count);
                }
                reader.ReadLine();
            }
        }

    }

    private IEnumerator LoadSprite() {
        yield return LoadUnderAttackSprite();
    }

    private IEnumerator LoadUnderAttackSprite() {
        string path = "ActorClickEffect/";

        foreach(string name in m_ClickEffectConfigDict.Keys) {
            List<Sprite> temList = new List<Sprite>();
            // Frames are zero-based and four-digit padded, so a count of 3 loads 0000, 0001 and
            // 0002; missing textures are skipped, which can make a list shorter than its count.
            for(int i = 0; i < m_ClickEffectConfigDict[name]; i++) {
                Texture2D tex = Resources.Load<Texture2D>(path + name + "/" + i.ToString("0000"));
                if(tex != null) {
                    // Full-texture rect, bottom-left pivot and 100 pixels per unit.
                    Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(), 100.0f);
                    temList.Add(sp);
                }
            }
            if(name.Contains("UnderAttack")) {
                m_UnderAttackSprites.Add(temList);
            }
            else if(name.Contains("Normal")) {
                m_NormalClickSprites.Add(temList);
            }
            else {
                // Enum.Parse throws for a name that is not a ClickType member, ending the
                // coroutine before the remaining folders load.
                ClickType type = (ClickType)(System.Enum.Parse(typeof(ClickType), name));
                m_Sprites.Add(type, temList);
            }
        }
        yield return 0;
    }
}
