/// <summary>
/// A guessing-game pillar process that marks its pillar as the Sword choice after the base setup.
/// </summary>
public class TCPillarProcess_FignerGuessingGameSword : TCPillarProcess_FignerGuessingGame
{
    public TCPillarProcess_FignerGuessingGameSword(TCPillar pillar)
        : base(pillar)
    {
        m_CurType = TCFingerGuessingGameAI.FingerGuessingGame.Sword;
    }
}
