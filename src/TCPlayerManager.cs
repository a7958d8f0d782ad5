/*
 * Singleton that owns the current TCPlayer, the role growth table and a registry of info listeners
 * keyed by UpdateInfo. Creating or loading a player updates the cursor manager and sends an All
 * notification. Listeners registered under All receive every category. Any registration
 * immediately pushes the current data to the new listener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.UI;

public class TCPlayerManager : Singleton<TCPlayerManager> {
	private TCPlayer m_Player;
	private TCRoleAttrConfig m_RoleAttrConfig;  //升级成长的属性配置
	public TCPlayer player { get { return m_Player; }}
	public TCRoleAttrConfig roleAttrConfig { get { return m_RoleAttrConfig; }}

	private Dictionary<UpdateInfo, List<IPlayerInfoUpdate>> m_PlayerInfoListeneres = new Dictionary<UpdateInfo, List<IPlayerInfoUpdate>>();

	/// <summary>
	/// Creates one list per UpdateInfo value up front, so indexing the dictionary by any enum value
	/// always finds a key.
	/// </summary>
	protected void _initialize() {
        m_RoleAttrConfig = new TCRoleAttrConfig();
        foreach(UpdateInfo info in Enum.GetValues(typeof(UpdateInfo))){
            m_PlayerInfoListeneres.Add(info, new List<IPlayerInfoUpdate>());
        }
	}

	public TCPlayerManager() {
		_initialize();
	}

    public void Initialize(){
    }

    public void CreateRole() {
        m_Player = new TCPlayer();
        m_Player.Initalize();
        Singleton<TCCursorManager>.Instance.OnRoleUpdate(player);
        OnPlayerInfoUpdate(m_Player, UpdateInfo.All);
    }

    /// <summary>
    /// Listeners are cleared before loading, so the load's All notification reaches no one. The
    /// main UI is then re-registered and gets its full push through RegisterListener.
    /// </summary>
    public void Reset() {
        UIMain uiMain = Singleton<UIManager>.Instance.GetUI<UIMain>();
        foreach(var outerList in m_PlayerInfoListeneres.Values) {
            outerList.Clear();
        }

        LoadPlayer(Singleton<TCSaveLoadManager>.Instance.saveData);
        RegisterListener(uiMain, UpdateInfo.All);
    }

    /// <summary>
    /// The previous player is destroyed first. An exception while loading is logged and reported as
    /// false.
    /// </summary>
    public bool LoadPlayer(TCGameSaveData data) {
        if(player != null) {
            player.Destroy();
        }

        try {
            m_Player = TCPlayer.LoadPlayerBySaveData(data);
            player.Initalize();
            Singleton<TCCursorManager>.Instance.OnRoleUpdate(player);
            OnPlayerInfoUpdate(m_Player, UpdateInfo.All);
        }
        catch (Exception e) {
            Debug.LogError("加载存档数据错误!" + e);
            return false;
        }
        return true;
    }

	/// <summary>
	/// For All, the All listeners first get All from FireAllListener. Each All listener then gets
	/// every enum value in turn. Listeners of each other category get their own value once.
	/// Example: a UI under All receives All, RoleInfo, LevelAndGold, Status, Attribute and then
	/// All.
	/// </summary>
	public void OnPlayerInfoUpdate(TCPlayer player, UpdateInfo type) {
		if(player != null) {
			FireAllListener(player, type);
            if(type == UpdateInfo.All) {
                foreach(UpdateInfo info in m_PlayerInfoListeneres.Keys) {
                    if(info == UpdateInfo.All) {
                        foreach(IPlayerInfoUpdate updater in m_PlayerInfoListeneres[UpdateInfo.All]) {
                            //All的信息包括了所有其他
                            foreach(UpdateInfo inf in Enum.GetValues(typeof(UpdateInfo))){
                                updater.PlayerInfoUpdate(player, inf);
                            }
                        }
                    }
                    else {
                        foreach(IPlayerInfoUpdate updater in m_PlayerInfoListeneres[info]) {
                            updater.PlayerInfoUpdate(player, info);
                        }
                    }
                }
            }
            else {
                //如果不是All，就通知对应的监听器以及All的监听器
                FireAllListener(player, type);
                foreach(IPlayerInfoUpdate updater in m_PlayerInfoListeneres[UpdateInfo.All]) {
                    updater.PlayerInfoUpdate(player, type);
                }
            }
		}
	}

	/// <summary>
	/// Returns false for a null or already-registered listener. An All registration pushes each
	/// category except All itself. Any other registration pushes only its own category.
	/// </summary>
	public bool RegisterListener(IPlayerInfoUpdate i, UpdateInfo info) {
		if(i == null || m_PlayerInfoListeneres[info].Contains(i)) {
			return false;
		}

		m_PlayerInfoListeneres[info].Add(i);

        if(info == UpdateInfo.All) {
            foreach(UpdateInfo inf in m_PlayerInfoListeneres.Keys) {
                if(inf != UpdateInfo.All) {
                    i.PlayerInfoUpdate(player, inf);
                }
            }
        }
        else {
            //马上通知一次数据
		    i.PlayerInfoUpdate(player, info);
        }

		return true;
	}

	public void UnregisterListener(IPlayerInfoUpdate i, UpdateInfo info) {
		m_PlayerInfoListeneres[info].Remove(i);
	}

	/// <summary>
	/// FireListener skips the call when the listener or the player is null.
	/// </summary>
	public void FireAllListener(TCPlayer player, UpdateInfo type) {
		var allListeners = m_PlayerInfoListeneres[type];
		foreach(IPlayerInfoUpdate i in allListeners) {
			FireListener(i, player, type);
		}
	}

	public void FireListener(IPlayerInfoUpdate i, TCPlayer player, UpdateInfo type) {
		if(i != null && player != null) {
			i.PlayerInfoUpdate(player, type);
		}
	}
        
	/////////////////public

	public enum UpdateInfo {
		RoleInfo,
		LevelAndGold,
		Status,
		Attribute,
        All
	}

	public interface IPlayerInfoUpdate {
		void PlayerInfoUpdate(TCPlayer player, UpdateInfo info);
	}
}
