/// <summary>
/// A guessing-game pillar process that marks its pillar as the Hammer choice after the base setup.
/// </summary>
public class TCPillarProcess_FignerGuessingGameHammer : TCPillarProcess_FignerGuessingGame
{
    public TCPillarProcess_FignerGuessingGameHammer(TCPillar pillar)
        : base(pillar)
    {
        m_CurType = TCFingerGuessingGameAI.FingerGuessingGame.Hammer;
    }
}
