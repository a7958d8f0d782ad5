/// <summary>
/// Base class for pillar behaviours. It keeps the owning pillar and exposes its status, and it has
/// empty virtual hooks that TCPillar calls on click, status switch, activation and destruction.
/// </summary>
public class TCPillarProcess
{
    private TCPillar m_Pillar;

    public TCPillarProcess(TCPillar pillar)
    {
        m_Pillar = pillar;
    }

    public TCPillar pillar
    {
        get { return m_Pillar; }
    }

    public TCPillar.PillarStatus pillarStatus
    {
        get { return pillar.pillarStatus; }
    }

    public virtual void OnClick()
    {}

    public virtual void OnSwitchStatus()
    {}

    public virtual void OnActivePillar()
    {}

	public virtual void OnDestroy()
	{}
}
