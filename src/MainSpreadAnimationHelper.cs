/*
 * Passes a panel index to whatever handler is attached to OnDisplayPanel; with no handler the call
 * does nothing.
 */
using System;
using UnityEngine;

public class MainSpreadAnimationHelper : MonoBehaviour {

    public Action<int> OnDisplayPanel;

    public void DisplayPanel (int panelId) {
        if (OnDisplayPanel != null) {
            OnDisplayPanel(panelId);
        }
    }
}
