/*
 * Sends saved store receipts to the game's web service and reports each outcome through callbacks.
 * ValidatePurchase sends one receipt at once, while ValidatePurchases starts a coroutine that
 * sends a list one at a time. SingleValidation packs the receipt and signature stored by
 * RenrenorUnityIAP as JSON and sends them with the player id. ReceiptValidationResult then maps
 * the reply to RequestSuccessful, after collecting the reward it carries, or to RequestTampered or
 * Exception. When a callback is given, each branch of these two methods ends by calling it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Solmevio.Store;
using Solmevio.FileSystem;
using Solmevio.JSON;
using Solmevio.Web;

public class RenrenorUnityIAPPurchaseValidator : MonoBehaviour, IPurchaseValidator
{
    // Sends the transaction receipt for the server to get validated with apple/google.
    public void ValidatePurchase(PurchaseValidationData dPurchaseParameters, Action<PurchaseValidationResult, PurchaseValidationData> dDone = null)
    {
        // There is no delay or queueing here; the result arrives through dDone once the web reply
        // comes back.
        SingleValidation(dPurchaseParameters, dDone);
    }

    // Sends a list of transaction receipts for the server to be validated.

    // Sequential Validation
    public void ValidatePurchases(List<PurchaseValidationData> lPurchases, Action<PurchaseValidationResult, PurchaseValidationData> dStepFinished = null, Action dDone = null)
    {
        // The coroutine runs on this MonoBehaviour, so it stops if the object is disabled or
        // destroyed.
        StartCoroutine(SequentialValidationCoroutine(lPurchases, dStepFinished, dDone));
    }

    private IEnumerator SequentialValidationCoroutine(List<PurchaseValidationData> lPurchases, Action<PurchaseValidationResult, PurchaseValidationData> dStepFinished = null, Action dDone = null)
    {
        Debug.Log("Validating Purchases!!");
        // Starts after a one-second delay; each request is sent once the previous one is answered.
        yield return new WaitForSeconds(1);

        // For three purchases: three requests in turn, dStepFinished called three times, then
        // dDone. An empty list gives only the delay and then dDone.
        for (int i = 0; i < lPurchases.Count; i++)
        {
            PurchaseValidationData pData = lPurchases[i];
            bool bAnswered = false;
            // The lambda sets the captured flag that the next line waits on. If a reply never
            // comes, later purchases are not sent and dDone does not run.
            SingleValidation(pData, (eResult, pResult) => { bAnswered = true; if (dStepFinished != null) { dStepFinished(eResult, pResult); } });
            yield return new WaitUntil(() => bAnswered);
        }

        if (dDone != null)
        {
            // Called once every response has arrived.
            dDone();
        }

        yield break;
    }

    public void SingleValidation(PurchaseValidationData dPurchaseParameters, Action<PurchaseValidationResult, PurchaseValidationData> dDone = null)
    {
        try
        {

            string player_id = PlayerDataManager.Data.ProfileData.PlayerId.ToString();

            Hashtable reciept_hash = new Hashtable();
            // Reads the Receipt and Signature entries added by
            // RenrenorUnityIAP.SavePurchaseValidationData.
            reciept_hash.Add("receipt", dPurchaseParameters[RenrenorUnityIAP.RECEIPT]);
            reciept_hash.Add("signature", dPurchaseParameters[RenrenorUnityIAP.SIGNATURE]);
            var json_string = MiniJSON.JsonEncode(reciept_hash);

            string store_type = dPurchaseParameters.SellerStoreType;

            // The reply lambda carries the purchase data and callback, so ReceiptValidationResult
            // can report which purchase the answer belongs to.
            GameWebService.GetInstance().CallProcessReceiptValidation(player_id, dPurchaseParameters.SellerStoreType,
                                                                      json_string, "0",
                                                                      (pRequest, pResponse) => ReceiptValidationResult(pRequest, pResponse, dPurchaseParameters, dDone));
            

        }
        catch (Exception pError)
        {
            // The purchase stays pending: an exception is reported as such.
            Debug.LogError("[RenrenorUnityIAPPurchaseValidator]: An exception was throw when trying to send Android receipt for server: " + pError.Message);
            if (dDone != null)
            {
                dDone(PurchaseValidationResult.Exception, dPurchaseParameters);
            }
        }
    }

    private void ReceiptValidationResult(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse, PurchaseValidationData dPurchaseParameters, Action<PurchaseValidationResult, PurchaseValidationData> dDone = null)
    {
        try
        {
            JsonObjectHelper pJsonResult = RenrenorGameWebServiceBase.GetJsonObjectResult(pResponse);
            // On a passed reply the reward is built from the JSON and collected before success is
            // reported.
            if (pResponse.Passed())
            {
                GameRewardData pRewardData = new GameRewardData();
                pRewardData.FromJsonObject(pJsonResult);
                pRewardData.DoCollectSuccess();

                if (dDone != null)
                {
                    dDone(PurchaseValidationResult.RequestSuccessful, dPurchaseParameters);
                }
                
                return;
            }
            else if (dDone != null)
            {
                // Only a reply of the server's (refused, or whose signature fails) is tampered; with no
                // reply (server silent or down, service offline) the receipt stays queued.
                bool bAnswered = new JsonObjectHelper(pResponse.sResponse).IsInitialized();
                dDone(bAnswered ? PurchaseValidationResult.RequestTampered : PurchaseValidationResult.Exception, dPurchaseParameters);
            }
        }
        catch (System.Exception)
        {
            // Any exception here, from parsing, collecting the reward or the callback itself, is
            // reported as Exception.
            if (dDone != null)
            {
                dDone(PurchaseValidationResult.Exception, dPurchaseParameters);
            }
        }
    }

    [Serializable]
    private class RenrenorReceiptValidationResponse
    {
        public int passed;
        public float time;
        public string result;
    }
}
