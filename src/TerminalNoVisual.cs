/*
 * Holds an array of TerminalUpgradeNoVisual references and no behaviour.
 */
using UnityEngine;
using Spine.Unity;

public class TerminalNoVisual : MonoBehaviour {

    public TerminalUpgradeNoVisual[] Upgrades;
}
