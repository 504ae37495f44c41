/*
 * Applying this feature's test sets the shared StartBigger flag.
 */
using UnityEngine;

public class StartBigRVFeature : AbstractFeature {

    public StartBigRVFeature() {
    }

    public override void OnApplyTesting() {
        App.Instance.AbTests.StartBigger = true;
    }
}
