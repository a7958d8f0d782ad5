using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Framework.UI;
using Framework.Actions;
using Framework;
using Framework.Actions.Classes.Tween;
using UEAUX;

/// <summary>
/// An image cell of the transport board with no behaviour of its own.
/// </summary>
public class UIGameTransportCell : Image
{
    // Wakes
    protected override void Awake()
	{
        base.Awake();
		
	}

    void Update()
    {
        
    }
    //----------------------------------------------------------------

    // Works
    public void Transport()
    {
        
    }
}
