/*
 * A pillar process for a guessing game. Every instance registers in a shared static list. A click
 * asks a monster's TCFingerGuessingGameAI to show the result and then disables clicking on all
 * registered pillars; BeginGame re-enables and unselects them all. Subclasses only set which
 * choice their pillar stands for.
 */
using System.Collections.Generic;
using UnityEngine;

public class TCPillarProcess_FignerGuessingGame : TCPillarProcess
{
    protected Sprite m_OrignSprite;
    protected Sprite m_LostSprite;
    protected Sprite m_WinSprite;
    protected Sprite m_TieSprite;

    protected TCFingerGuessingGameAI m_MonsterAI;
    protected TCFingerGuessingGameAI.FingerGuessingGame m_CurType;
    public TCPillarProcess_FignerGuessingGame(TCPillar pillar)
        : base(pillar)
    {
        // Looks up a fixed actor config id, casts it to TCMonster and takes its first
        // TCFingerGuessingGameAI. The result sprites are created from fixed icon ids.
        TCMonster monster = Singleton<TCActorManager>.Instance.GetActorByConfigId(100041) as TCMonster;
        m_MonsterAI = monster.GetAI<TCFingerGuessingGameAI>();
        m_OrignSprite = monster.cell.iconSprite;
        m_LostSprite = Singleton<TCIconManager>.Instance.CreateActorIconSprite(10029);
        m_WinSprite = Singleton<TCIconManager>.Instance.CreateActorIconSprite(10031);
        m_TieSprite = Singleton<TCIconManager>.Instance.CreateActorIconSprite(10030);

        allProcess.Add(this);
    }

    /// <summary>
    /// Shared by all instances. OnDestroy removes an instance so that later games skip it.
    /// </summary>
    private static List<TCPillarProcess_FignerGuessingGame> allProcess = new List<TCPillarProcess_FignerGuessingGame>();

    public TCFingerGuessingGameAI.FingerGuessingGame curType
    {
        get { return m_CurType; }
    }

    public override void OnDestroy()
    {
        allProcess.Remove(this);
        base.OnDestroy();
    }

    public override void OnSwitchStatus()
    {
    }

    public override void OnClick()
    {
		m_MonsterAI.ShowResult(this);
		foreach (TCPillarProcess_FignerGuessingGame process in allProcess)
		{
			process.pillar.cell.canClick = false;
		}
    }

    public static void BeginGame()
    {
        foreach (TCPillarProcess_FignerGuessingGame process in allProcess)
        {
            process.ResetStatus();
        }
    }

    private void ResetStatus()
    {
        pillar.cell.canClick = true;
        pillar.OnUnselect();
    }

    public void SetResultSprite(TCFingerGuessingGameAI.GameResult result)
    {
		if (pillar.cell != null)
		{
	        // Lost and Tie each have their own sprite, and any other result shows the win sprite.
	        // Nothing changes when there is no cell.
	        if (result == TCFingerGuessingGameAI.GameResult.Lost)
	        {
	            pillar.cell.SetIcon(m_LostSprite, 1f);
	        }
	        else if (result == TCFingerGuessingGameAI.GameResult.Tie)
	        {
	            pillar.cell.SetIcon(m_TieSprite, 1f);
	        }
	        else
	        {
	            pillar.cell.SetIcon(m_WinSprite, 1f);
	        }
		}
    }

    public override void OnActivePillar()
    {
        
    }
}
