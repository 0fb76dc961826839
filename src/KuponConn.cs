/*
 * Talks to two server endpoints through coroutines: GetValidPromo fetches the current promo id and
 * name into private fields, and ClaimKupon then sends that promo id to request a coupon. Each
 * request builds a JSON payload with the device id and client version, signs the plaintext with a
 * salted MD5, encrypts it and posts it as a form. The reply's outer JSON is checked, its data
 * field decrypted and parsed, and the result goes to OnRedeemComplete or OnGetPromoComplete. The
 * Kupon a claim returns is not saved here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

using LansaRen.Core.Util;
using UnityEngine;
using UnityEngine.Events;

/**
Kupon Connection
**/
public class KuponConn : MonoBehaviour
{
    /// <summary>
    /// Server error codes are cast straight onto these members by integer value (NoData is 0, up to
    /// Other at 16), so reordering or inserting members changes what every code means. The server's
    /// success code -1 has no member.
    /// </summary>
    public enum KuponError {
        NoData,
        InappropriateData,
        InsufficientData,
        InvalidChecksum,
        DBConnect,
        DBNotExist,
        PromoNotValid,
        KuponNotAvailable,
        KuponClaim,
        InvalidVersion,
        AlreadyClaim,
        InvalidReplyChecksum,
        InvalidReplyDataContent,
        InvalidReplyData,
        InvalidReply,
        ToManyRequest,
        Other
    }

    /// <summary>
    /// Set only by a successful promo fetch. Until then ClaimKupon sends an empty promo_id, and
    /// once set, GetValidPromo makes no further requests for the life of this component.
    /// </summary>
    private string _promoId;
    private string _promoName;
    /// <summary>
    /// Both callbacks start as empty lambdas, so invoking them needs no null check unless a caller
    /// assigns null.
    /// </summary>
    public UnityAction <bool, Kupon, KuponError> OnRedeemComplete = (bool isSuccess, Kupon kupon, KuponError error) =>{ };
    public UnityAction <bool, string, KuponError> OnGetPromoComplete = (bool isSuccess, string name, KuponError error) =>{ };

    public string VoucherServerUrl = "http://localhost/angkot/kupon.php";
    public string PromoServerUrl = "http://localhost/angkot/promo.php";

    [ContextMenu("Claim Kupon")]
    public void ClaimKupon(){
        StartCoroutine (_ClaimKupon ());
    }

    IEnumerator _ClaimKupon(){
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        // The JSON is built by hand with client_ver fixed at "20"; a null _promoId is joined in as
        // an empty string.
        string data =  "{\"device_id\":\"" + deviceId
         + "\",\"client_ver\":\"20\", \"promo_id\":\"" + _promoId + "\"}";

        string validation = string.Empty;

        // The hash covers the device id plus the plaintext payload, before encryption replaces
        // data below.
        using (MD5 md5Hash = MD5.Create()) {
            validation = "REQUEST_SALT_PREFIX_PLACEHOLDER";
            validation += deviceId;
            validation += data;
            validation += "REQUEST_SALT_SUFFIX_PLACEHOLDER";

            validation = GetMd5Hash(md5Hash, validation);
        }

        WWWForm form = new WWWForm();
        data = LansaRen.Core.Util.SecurityLib.EncryptRJ256("ENCRYPTION_KEY_PLACEHOLDER", data);

        form.AddField("data",  data);
        form.AddField("validation",  validation);

        WWW requester = new WWW(VoucherServerUrl, form);
        // The coroutine pauses here until the request finishes or fails.
        yield return requester; //wait until www get a respone or error
        
        if (string.IsNullOrEmpty(requester.error)) {
            JSONObject jsonObj = new JSONObject(requester.text);

            // A valid reply needs "data", holding the encrypted inner JSON, and "random_number",
            // holding the reply hash; without both it is reported as InvalidReply.
            if (jsonObj != null && jsonObj.HasField("data") && jsonObj.HasField("random_number")) {
                string replyData = jsonObj["data"].str.ToString();

                replyData = LansaRen.Core.Util.SecurityLib.DecryptRJ256("", replyData);

                JSONObject jsonResult = new JSONObject(replyData);
                if (jsonResult != null) {
                    if (jsonResult.HasField("error_code")) {
                        // An error_code of -1 means success; any other value is passed back cast
                        // to KuponError.
                        int error = int.Parse(jsonResult["error_code"].ToString());

                        if (error == -1) {
                            string kuponId = jsonResult["kupon_id"].str;
                            string expiredDate = jsonResult["expired_date"].str;
                            string promoName = jsonResult["promo_name"].str;
                            string info = jsonResult["info"].str;

                            string validationHash = string.Empty;
                            using (MD5 md5Hash = MD5.Create()) {
                                // The reply hash is MD5 of prefix + kupon_id + error_code text +
                                // suffix, so for a success the text "-1" is hashed. It must equal
                                // random_number exactly, or the claim fails with
                                // InvalidReplyChecksum.
                                validationHash = "REPLY_SALT_PREFIX_PLACEHOLDER";
                                validationHash += kuponId;
                                validationHash += jsonResult["error_code"].ToString();
                                validationHash += "REPLY_SALT_SUFFIX_PLACEHOLDER";
                                
                                validationHash = GetMd5Hash(md5Hash, validationHash);
                            }

                            if (validationHash == jsonObj["random_number"].str) {
                                Kupon kupon = new Kupon();
                                kupon.KuponId = kuponId;
                                kupon.PromoName = promoName;
                                kupon.ExpiredDate = expiredDate;
                                kupon.Info = info;

                                // On success the error argument is Other, so callers must test
                                // isSuccess first. The Kupon has HasKupon false and is not saved;
                                // passing its fields to Kupon.AddKupon stores it.
                                OnRedeemComplete(true, kupon, KuponError.Other);
                            } else {
                                OnRedeemComplete(false, null, KuponError.InvalidReplyChecksum);
                            }
                        } else {
                            OnRedeemComplete(false, null,  (KuponError) error);
                        }
                    } else {
                        OnRedeemComplete(false, null, KuponError.InvalidReplyDataContent);
                    }
                } else {
                    OnRedeemComplete(false, null, KuponError.InvalidReplyData);
                }
            } else {
                OnRedeemComplete(false, null, KuponError.InvalidReply);
            }
        } else {
            // A network or HTTP error also reports Other, so only isSuccess tells it apart from a
            // success.
            OnRedeemComplete(false, null, KuponError.Other);
        }
    }

    public void GetValidPromo(){
        // No callback fires when the promo is already known, so callers waiting on
        // OnGetPromoComplete get nothing on a repeat call.
        if (!string.IsNullOrEmpty (_promoId)) {
            return;
        }
        StartCoroutine (_GetValidPromo ());
    }

    IEnumerator _GetValidPromo(){
        string deviceId = SystemInfo.deviceUniqueIdentifier;

        // Same payload as a claim, but without promo_id.
        string data =  "{\"device_id\":\"" + deviceId
            + "\",\"client_ver\":\"20\"}";

        string validation = string.Empty;

        using (MD5 md5Hash = MD5.Create()) {
            validation = "REQUEST_SALT_PREFIX_PLACEHOLDER";
            validation += deviceId;
            validation += data;
            validation += "REQUEST_SALT_SUFFIX_PLACEHOLDER";

            validation = GetMd5Hash(md5Hash, validation);
        }

        WWWForm form = new WWWForm();
        data = LansaRen.Core.Util.SecurityLib.EncryptRJ256("ENCRYPTION_KEY_PLACEHOLDER", data);

        form.AddField("data",  data);
        form.AddField("validation",  validation);

        WWW requester = new WWW(PromoServerUrl, form);
        yield return requester; //wait until www get a respone or error
        
        if (string.IsNullOrEmpty(requester.error)) {
            JSONObject jsonObj = new JSONObject(requester.text);

            // The reply has the same shape as a claim reply; here random_number has to be present
            // but is not compared with any hash.
            if (jsonObj != null && jsonObj.HasField("data") && jsonObj.HasField("random_number")) {
                string replyData = jsonObj["data"].str.ToString();

                replyData = LansaRen.Core.Util.SecurityLib.DecryptRJ256("", replyData);

                JSONObject jsonResult = new JSONObject(replyData);
                if (jsonResult != null) {
                    if (jsonResult.HasField("error_code")) {
                        int error = int.Parse(jsonResult["error_code"].ToString());

                        if (error == -1) {
                            _promoId = jsonResult["promo_id"].str;
                            _promoName = jsonResult["promo_name"].str;
                            // On success the error argument is -1 cast to KuponError, a value
                            // outside the named members.
                            OnGetPromoComplete(true, _promoName, (KuponError) error);
                        } else {
                            OnGetPromoComplete(false, null,  (KuponError) error);
                        }
                    } else {
                        OnGetPromoComplete(false, null, KuponError.InvalidReplyDataContent);
                    }
                } else {
                    OnGetPromoComplete(false, null, KuponError.InvalidReplyData);
                }
            } else {
                OnGetPromoComplete(false, null, KuponError.InvalidReply);
            }
        } else {
            OnGetPromoComplete(false, null, KuponError.Other);
        }
    }

    /// <summary>
    /// Hashes the UTF-8 bytes of input and returns the 16-byte digest as 32 lowercase hex
    /// characters, the form both the request validation and random_number use.
    /// </summary>
    string GetMd5Hash(MD5 md5Hash, string input)
    {
        // Convert the input string to a byte array and compute the hash.
        byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

        // Create a new Stringbuilder to collect the bytes
        // and create a string.
        StringBuilder sBuilder = new StringBuilder();

        // Loop through each byte of the hashed data 
        // and format each one as a hexadecimal string.
        for (int i = 0; i < data.Length; i++)
        {
            // "x2" pads each byte to two lowercase digits, so 0x0A becomes "0a"; the
            // case-sensitive string compare depends on this format.
            sBuilder.Append(data[i].ToString("x2"));
        }

        // Return the hexadecimal string.
        return sBuilder.ToString();
    }
}
