/*
 * Placeholder image for a transport puzzle cell: Awake only defers to the base, while Update and
 * Transport do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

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
