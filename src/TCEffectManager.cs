/*
 * Loads numbered effect frames from EffectConfig.csv ids into two sprite sets, one for actors and
 * one for the player, built from the same id and frame count. Initialze must complete as a
 * coroutine before the getters return anything; it reads the config and then loads the frames,
 * yielding one frame per config entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class TCEffectManager : Singleton<TCEffectManager> {


    private Dictionary<int, List<Sprite>> m_ActorEffectSprites = new Dictionary<int, List<Sprite>>();
    private Dictionary<int, List<Sprite>> m_PlayerEffectSprites = new Dictionary<int, List<Sprite>>();
    private List<TCEffectConfig> m_ConfigList = new List<TCEffectConfig>();

    /// <summary>
    /// Returns null for an id that is unknown or not yet loaded.
    /// </summary>
    public List<Sprite> GetActorEffectSprite(int id) {
        if(m_ActorEffectSprites.ContainsKey(id)) {
            return m_ActorEffectSprites[id];
        }
        return null;
    }

    public List<Sprite> GetPlayerEffectSprite(int id) {
        if(m_PlayerEffectSprites.ContainsKey(id)) {
            return m_PlayerEffectSprites[id];
        }
        return null;
    }

    public IEnumerator Initialze() {
        LoadConfig();
        yield return LoadSprite();

    }

    private void LoadConfig() {
        CsvReader reader = new CsvReader("Config/EffectConfig.csv", true);
        if(reader.IsCanRead()) {
            // The initial ReadLine advances past the first row; each following row supplies an id
            // and a frame count, and a count of -1 or lower leads to empty sprite lists.
            reader.ReadLine();
            while(reader.IsCanRead()) {
                TCEffectConfig config = new TCEffectConfig();
                config.id = reader.ReadInt(-1);
                config.spriteCount = reader.ReadInt(-1);
                m_ConfigList.Add(config);
                reader.ReadLine();
            }
        }
    }

    private IEnumerator LoadSprite() {
        string actorPath = "Effect/Actor/";
        string playerPath = "Effect/Player/";

        // Nine-slice borders in pixels on each side: 10 for actor effects and 80 for player
        // effects.
        Vector4 actorBorder = new Vector4(10, 10, 10, 10);
        Vector4 playerBorder = new Vector4(80, 80, 80, 80);

        string actorFullPath = string.Empty;
        string playerFullPath = string.Empty;

        foreach(TCEffectConfig config in m_ConfigList) {
            actorFullPath = actorPath + config.id;
            playerFullPath = playerPath + config.id;
            List<Sprite> spActorList = new List<Sprite>();
            List<Sprite> spPlayerList = new List<Sprite>();
            for(int i = 0; i < config.spriteCount; i++) {
                // Frames are one-based, so a count of 3 loads 1, 2 and 3 from both
                // Effect/Actor/<id> and Effect/Player/<id>; a frame missing from either folder is
                // skipped only for that side.
                Texture2D tex = Resources.Load<Texture2D>(actorFullPath + "/" + (i + 1));
                if(tex != null) {
                    Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(), 100.0f,0,SpriteMeshType.Tight,actorBorder);
                    spActorList.Add(sp);
                }
                tex = Resources.Load<Texture2D>(playerFullPath + "/" + (i + 1));
                if(tex != null) {
                    Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(), 100.0f,0,SpriteMeshType.Tight,playerBorder);
                    spPlayerList.Add(sp);
                }
            }
            // Dictionary.Add throws on a repeated id, which would stop the coroutine before later
            // configs load.
            m_ActorEffectSprites.Add(config.id, spActorList);
            m_PlayerEffectSprites.Add(config.id, spPlayerList);
            yield return 0;
        }
    }
}
