/*
 * Holds one coupon and stores it as JSON under the single ObscuredPrefs key "tm_coupon". Load
 * fills the fields from that stored JSON, and each change (a new coupon, an expired coupon being
 * cleared, a coupon being used) ends with Save. LastAddKupon allows one redemption per UTC day.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine;

/**
Kupon Model
**/
public class Kupon
{
    public ObscuredString KuponId;
    public ObscuredString ExpiredDate;
    public ObscuredString PromoName;
    public ObscuredString Info;
    public ObscuredString LastAddKupon;
    public ObscuredBool HasKupon = false;

    public Kupon () {
    }

    public void Load() {
        // The default value is this object's own JSON, so when nothing is stored the overwrite
        // leaves every field as it is.
        string jsonKupon = ObscuredPrefs.GetString ("tm_coupon", JsonUtility.ToJson(this));
        JsonUtility.FromJsonOverwrite (jsonKupon, this);
    }

    public bool HasRedeemToday() {
        //check apakah hari ini sudah redeem kupon
        if (!string.IsNullOrEmpty (LastAddKupon)) {
            // LastAddKupon holds a UTC date at midnight, written by AddKupon, so this is true on
            // the day it was written and false from the next UTC day on.
            if (DateTime.UtcNow.Date <= System.Convert.ToDateTime(LastAddKupon)) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the same once-per-day test as HasRedeemToday, and returns silently when it fails, so
    /// the caller gets no sign that nothing was added.
    /// </summary>
    public void AddKupon(ObscuredString id, string name, ObscuredString expiredDate, string info) {
        //check apakah hari ini sudah redeem kupon
        if (!string.IsNullOrEmpty (LastAddKupon)) {
            DateTime lastRedeem = DateTime.UtcNow;
            if (lastRedeem.Date <= System.Convert.ToDateTime(LastAddKupon)) {
                return;
            }
        }

        KuponId = id;
        PromoName = name;
        ExpiredDate = expiredDate;
        Info = info;
        HasKupon = true;

        // Stored with the current culture's format, which the Convert.ToDateTime calls above parse
        // back.
        LastAddKupon = System.DateTime.UtcNow.Date.ToString();

        Save ();
    }

    public void CheckExpiration() {
        if (HasKupon && !string.IsNullOrEmpty (ExpiredDate)) {
            DateTime date = System.Convert.ToDateTime (ExpiredDate);
            // The coupon stays valid through its expiry day: an expiry of today is kept, and one
            // of yesterday is cleared.
            if (date < DateTime.UtcNow.Date) {
                HasKupon = false;
                KuponId = string.Empty;
                PromoName = string.Empty;
                Info = string.Empty;
                ExpiredDate = string.Empty;

                Save ();
            }
        }
    }

    public void UseKupon() {
        // An expired coupon is cleared here first, so it can't be used; LastAddKupon is kept, so
        // the daily limit still applies after use.
        CheckExpiration ();
        if (!HasKupon) {
            return;
        }
        HasKupon = false;
        KuponId = string.Empty;
        PromoName = string.Empty;
        Info = string.Empty;
        ExpiredDate = string.Empty;
        Save ();
    }

    public void Save() {
        System.String jsonKupon = JsonUtility.ToJson (this);
        ObscuredPrefs.SetString ("tm_coupon", jsonKupon);
    }
}
