/*
 * Dialogue data: trigger condition name, repeat flag, target actor id and message text.
 */
using UnityEngine;

public class TCActorDialogueConfig
{
    public int id;
    public string condition;
    public bool isRepeat;
    public string param;
    public int targetId;
    public string message;
    public string script;
}
