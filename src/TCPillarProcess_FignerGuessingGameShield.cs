/// <summary>
/// A guessing-game pillar process that marks its pillar as the Shield choice after the base setup.
/// </summary>
public class TCPillarProcess_FignerGuessingGameShield : TCPillarProcess_FignerGuessingGame
{
    public TCPillarProcess_FignerGuessingGameShield(TCPillar pillar)
        : base(pillar)
    {
        m_CurType = TCFingerGuessingGameAI.FingerGuessingGame.Shield;
    }
}
