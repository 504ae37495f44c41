/*
 * Creates one indicator per added target and updates every created indicator each frame.
 * Indicators are never removed from the list.
 */
using System.Collections.Generic;
using UnityEngine;

# pragma warning disable 0649

public class UIIndicatorManager : MonoBehaviour
{
    public UIIndicator prefab;
    
    private List<UIIndicator> _indicators = new List<UIIndicator>();

    public void AddIndicator(Transform center, Hole target)
    {
        // The indicator is instantiated under this object's parent and activated explicitly, so it
        // shows even if the prefab is inactive.
        var indicator = Instantiate(prefab, transform.parent);
        indicator.gameObject.SetActive(true);
        indicator.SetTarget(target);
        _indicators.Add(indicator);
    }
    
    private void Update()
    {
        foreach (var indicator in _indicators)
        {
            indicator.UpdatePosition();
        }
    }
}
