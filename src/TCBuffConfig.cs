/// <summary>
/// One buff definition, either from a CSV row or built in code. typeName returns a label for Buff
/// and one for Debuff, and gives every other type the third label.
/// </summary>
public class TCBuffConfig
{
    public bool canClear;
    public string desc;
    public int durationRound;
    public int effectId;
    public bool effectLoop;
    public int icon;
    public int id;
    public string name;
    public string param;
    public string script;
    public int sound;
    public TCBuffCommon.BuffType type;
    public string typeName
    {
        get
        {
            switch (this.type)
            {
                case TCBuffCommon.BuffType.Buff:
                    return "增益";

                case TCBuffCommon.BuffType.Debuff:
                    return "减益";
            }
            return "无";
        }
    }
    public bool visable;
}
