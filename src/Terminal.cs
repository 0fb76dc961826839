/*
 * Advances plant animations as terminal upgrades level up. All plants start empty, and each
 * upgrade's OnUpgraded event triggers a recount that picks one stage for every plant.
 */
using UnityEngine;
using Spine.Unity;

public class Terminal : MonoBehaviour
{
    public TerminalUpgrade[] Upgrades;

    public SkeletonAnimation[] PlantSpine;

    public string EmptyAnimationName = "bg_plant_00_empty";
    public string Lv1AnimationName = "bg_plant_01_idle";
    public string Lv2AnimationName = "bg_plant_02_idle";
    public string Lv3AnimationName = "bg_plant_03_idle";
	
	private void Start()
    {
        for (int i = 0; i < PlantSpine.Length; i++)
        {
            PlantSpine[i].state.SetAnimation(0, EmptyAnimationName, false);
            PlantSpine[i].state.Apply(PlantSpine[i].skeleton);
        }

        for (int i = 0; i < Upgrades.Length; i++)
        {
            Upgrades[i].OnUpgraded += OnUpgradeLevelUp;
        }
    }

    /// <summary>
    /// A stage is shown once 10 upgrades reach its level (10, 20 or 30), highest first. For
    /// example, 12 upgrades at 20 or more, with 4 of them at 30, give lv2Count 12 and lv3Count 4,
    /// so stage 2.
    /// </summary>
    private void OnUpgradeLevelUp()
    {
        int lv1Count = 0;
        int lv2Count = 0;
        int lv3Count = 0;
        for (int i = 0; i < Upgrades.Length; i++)
        {
            // An upgrade at 30 also counts toward the lower stages.
            if (Upgrades[i].Level >= 30)
            {
                lv1Count++;
                lv2Count++;
                lv3Count++;
            }
            else if (Upgrades[i].Level >= 20)
            {
                lv1Count++;
                lv2Count++;
            }
            else if (Upgrades[i].Level >= 10)
            {
                lv1Count++;
            }
        }

        // When no stage qualifies, the plants keep their current animation.
        for (int i = 0; i < PlantSpine.Length; i++)
        {
            if (lv3Count >= 10)
            {
                PlantSpine[i].state.SetAnimation(0, Lv3AnimationName, false);
                PlantSpine[i].state.Apply(PlantSpine[i].skeleton);
            }
            else if (lv2Count >= 10)
            {
                PlantSpine[i].state.SetAnimation(0, Lv2AnimationName, false);
                PlantSpine[i].state.Apply(PlantSpine[i].skeleton);
            }
            else if (lv1Count >= 10)
            {
                PlantSpine[i].state.SetAnimation(0, Lv1AnimationName, false);
                PlantSpine[i].state.Apply(PlantSpine[i].skeleton);
            }
        }
    }
}
