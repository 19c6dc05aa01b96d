/*
 * Marks each entry in InputManager.inputData as processed every frame while Upsight billboards are
 * shown on Google Play or iOS. A counter goes up on each appear event and down on each dismiss.
 * Overlapping billboards therefore keep input blocked until the last one closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpsightInputBlocker : MonoBehaviour
{

    int displayingContentCount = 0;

    void Awake()
    {
        if (Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
        {
            return;
        }

        UpsightManager.onBillboardAppearEvent += OnDidDisplayContent;
        UpsightManager.onBillboardDismissEvent += OnDismissedContent;
    }

    void OnDestroy()
    {
        if (Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
        {
            return;
        }

        UpsightManager.onBillboardAppearEvent -= OnDidDisplayContent;
        UpsightManager.onBillboardDismissEvent -= OnDismissedContent;
    }

    void OnDidDisplayContent(string placement)
    {
        if (Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
        {
            return;
        }

        displayingContentCount++;

    }

    void OnDismissedContent(string placementID)
    {
        if (Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
        {
            return;
        }

        displayingContentCount--;

        // Clamping at zero stops an unmatched dismiss from leaving the count negative. A negative
        // count would need an extra appear event before blocking resumed.
        if (displayingContentCount < 0)
        {
            displayingContentCount = 0;
        }
    }

    public void Update()
    {
        if (Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
        {
            return;
        }

        // Blocking is re-applied each frame because new input arrives every frame.
        if (displayingContentCount > 0)
        {

            List<InputData> inputData = InputManager.inputData;

            for (int i = 0; i < inputData.Count; i++)
            {
                inputData[i].processed = true;
            }

        }
    }

}
