/*
 * Reward data that also accepts a bare JSON array. FromJson wraps such an array in an object under
 * "reward_json" before the base parser runs. ParseRewardItem builds the items as
 * GameRewardDataItem, which GetRewardsDisplayString relies on to produce one display string per
 * item.
 */
using Solmevio.Patterns;
using System.Collections;
using Solmevio.RewardCenter;
using Solmevio.JSON;

public class GameRewardData : RewardData
{
    public override void FromJson(string sJson)
    {
        if (!string.IsNullOrEmpty(sJson))
        {
            // Leading whitespace is stripped so that an array is still recognised after newlines
            // or indentation.
            sJson = sJson.TrimStart(new char[] { '\n', ' ', '\t', '\r' });
            if (sJson.Length > 0 && sJson[0] == '[')
            {
                // Example: "[{...}]" becomes "{ \"reward_json\":[{...}]}".
                sJson = "{ \"reward_json\":" + sJson + "}";
            }
        }

        base.FromJson(sJson);
    }

    protected override RewardDataItem[] ParseRewardItem(ArrayList lList)
    {
        return JsonObjectHelper.ParseJsonArray<GameRewardDataItem>(lList);
    }

    public override void DoCollectSuccess()
    {
        base.DoCollectSuccess();
    }

    public string GetRewardsDisplayString(string sSeparator, bool bWithColors)
    {
        string sResult = string.Empty;
        // If the items are not held as a GameRewardDataItem array, the cast gives null and an
        // empty string is returned.
        GameRewardDataItem[] pRewardDataItem = GetRewardsAll() as GameRewardDataItem[];
        if (pRewardDataItem != null)
        {
            string[] sStrings = new string[pRewardDataItem.Length];
            for (int i = 0; i < pRewardDataItem.Length; i++)
            {
                sStrings[i] = pRewardDataItem[i].GetDisplayString(bWithColors);
            }

            sResult = string.Join(sSeparator, sStrings);
        }

        return sResult;
    }
}
