/*
 * Plays a pooled upgrade effect on a terminal upgrade whenever the shop reports a passive upgrade,
 * and briefly fades that upgrade's renderer. Each effect takes an object from the pool, is
 * parented to the upgrade at its offset and scale, and picks a top or bottom, normal or
 * form-change animation. The object is remembered by its animation state, and the completion
 * handler uses that to return it to the pool. Only one renderer fade runs at a time; a new upgrade
 * cancels the previous fade and resets its value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using Spine;
using UnityEngine.Events;

public class TerminalUpgradeVFX : MonoBehaviour
{
    public TerminalUpgradeVFXPool VFXPool;

    private TerminalUpgrade _upgrade;
    private Renderer _upgradeRenderer;
    private Tweener _upgradeTween;
    /// <summary>
    /// The pooled object each effect's animation state belongs to, so a finished effect returns its
    /// own object.
    /// </summary>
    private readonly Dictionary<Spine.AnimationState, GameObject> _containers = new Dictionary<Spine.AnimationState, GameObject>();

    public string EmptyAnimName = "vfx_upgrade_00_empty";
    public string TopUpgradeAnimName = "vfx_upgrade_02_back";
    public string TopUpgradeUpAnimName = "vfx_upgrade_02_backup";
    public float TopUpgradeAnimDuration = 0.667f;
    public string BottomUpgradeAnimName = "vfx_upgrade_01_front";
    public string BottomUpgradeUpAnimName = "vfx_upgrade_01_frontup";
    public float BottomUpgradeAnimDuration = 2;

    public float FadeValue = 0.7f;

    void Start()
    {
        ShopManager shopManager = UIManager.Instance.ShopController;
        shopManager.OnPassiveUpgraded += ShowUpgradeVFX;

        // Falls back to a pool on the same GameObject when none is set in the inspector.
        if (VFXPool == null)
        {
            VFXPool = GetComponent<TerminalUpgradeVFXPool>();
        }
    }

    public void ShowUpgradeVFX(int upgradeIdx)
    {
        _upgrade = ClickerManager.Instance.MyTerminal.Upgrades[upgradeIdx];

        bool isChangingForm = false;
        // Detects a stage boundary: Level + 1 is reduced by each stage length, and the flag is set
        // only when it lands exactly on zero. With {10,10,10}, Level 9 gives 10 − 10 = 0, a form
        // change; Level 14 gives 15 − 10 = 5, then −5, no change.
        int level = _upgrade.Level + 1;
        int i = 0;

        while(level > 0 && !isChangingForm && i < _upgrade.UpgradesLevelLength.Length)
        {
            level = level - _upgrade.UpgradesLevelLength[i++];
            if(level == 0)
            {
                isChangingForm = true;
            }
        }

        AnimateRenderer();

        GameObject container = VFXPool.GetPooledObject();
        container.transform.SetParent(_upgrade.transform);
        container.transform.localPosition = _upgrade.OffsetMiddle;
        container.transform.localScale = Vector3.one;

        container.transform.localScale = Vector3.one * _upgrade.EffectScale;

        SkeletonAnimation skeleton = container.GetComponent<SkeletonAnimation>();
        skeleton.state.ClearTracks();
        // Keyed by state because the completion handler receives only the state and must find the
        // object to return.
        _containers[skeleton.state] = container;

        skeleton.state.Complete += OnCompleteAnimation;

        float delay = 0;
        if (_upgrade.IsUpperLocation)
        {
            if (isChangingForm)
            {
                skeleton.state.SetAnimation(0, TopUpgradeUpAnimName, false);
            }
            else
            {
                skeleton.state.SetAnimation(0, TopUpgradeAnimName, false);
            }
            delay = TopUpgradeAnimDuration;

            // Top effects draw at a fixed order of 100; bottom ones one step below the upgrade's
            // own renderer, so they appear behind it.
            container.GetComponent<MeshRenderer>().sortingOrder = 100;
        }
        else
        {
            if (isChangingForm)
            {
                skeleton.state.SetAnimation(0, BottomUpgradeUpAnimName, false);
            }
            else
            {
                skeleton.state.SetAnimation(0, BottomUpgradeAnimName, false);
            }
            delay = BottomUpgradeAnimDuration;

            container.GetComponent<MeshRenderer>().sortingOrder = _upgrade.GetComponent<MeshRenderer>().sortingOrder - 1;
        }
        skeleton.state.Apply(skeleton.skeleton);
    }

    private void AnimateRenderer()
    {
        if (_upgradeRenderer != null)
        {
            // Stops the previous fade without completing it and sets that renderer back to 0
            // before switching target.
            _upgradeTween.Kill(false);
            _upgradeRenderer.sharedMaterial.SetFloat("_TextureFade", 0);
        }

        _upgradeRenderer = _upgrade.GetComponent<Renderer>();
        // Fades _TextureFade from 0 to FadeValue over 0.3 s, then back to 0 after a 0.4 s pause;
        // the second tween replaces the stored one, so a later Kill stops whichever phase is
        // running.
        _upgradeTween = DOTween.To(SetValue, 0, FadeValue, 0.3f);
        _upgradeTween.OnComplete(() => {
            _upgradeTween = DOTween.To(SetValue, FadeValue, 0, 0.3f).SetDelay(0.4f);
        });
    }

    private void SetValue(float value)
    {
        // Writes to the shared material, so every renderer using that material shows the same
        // fade.
        _upgradeRenderer.sharedMaterial.SetFloat("_TextureFade", value);
    }

    private void OnCompleteAnimation(Spine.AnimationState state, int index, int loopCount)
    {
        // Unsubscribes first because each ShowUpgradeVFX call subscribes again on the reused
        // object.
        state.Complete -= OnCompleteAnimation;

        // Returns the object whose effect finished, which need not be the oldest one active.
        VFXPool.ReturnPooledObject(_containers[state]);
    }
}
