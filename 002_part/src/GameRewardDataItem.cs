/*
 * Extends a reward-center item by resolving its JSON type name and data string into an enum value.
 * It then formats a localized, optionally coloured label for currency and power-up rewards.
 * FromJsonObject must run first, since IsRewardType, GetRewardEnum and GetDisplayString all read
 * the enum it stores.
 */
using System;
using Solmevio.JSON;
using Solmevio.Localization;
using Solmevio.RewardCenter;
using Solmevio.Utils;

public class GameRewardDataItem : RewardDataItem
{
    protected Enum m_eEnumValue;

    public override void FromJsonObject(JsonObjectHelper pData)
    {
        base.FromJsonObject(pData);
        // Type.GetType resolves only assembly-qualified names or types in the calling assembly or
        // core library; otherwise no enum is set.
        Type rewardType = Type.GetType(GetTypeValue());
        if (rewardType != null)
        {
            string rewardKey  = GetData();

            // IsDefined matches member names case-sensitively, so an unknown key leaves the enum
            // unset instead of letting Parse throw.
            if (Enum.IsDefined(rewardType, rewardKey))
            {
                m_eEnumValue = (Enum)Enum.Parse(rewardType, rewardKey);
            }
        }
    }

    public Enum GetRewardEnum()
    {
        return m_eEnumValue;
    }

    public bool IsRewardType<T>() where T : struct, IComparable, IConvertible, IFormattable
    {
        Type rewardType = typeof(T);
        bool bResult = false;
        if (!rewardType.IsEnum)
        {
            bResult = false;
        }
        else
        {
            // Requires the exact enum type; a stored value of another enum type, or no value,
            // gives false.
            if (m_eEnumValue != null && m_eEnumValue.GetType() == rewardType)
            {
                bResult = true;
            }
            else
            {
                bResult = false;
            }
        }

        return bResult;
    }

    public T GetRewardEnum<T>() where T : struct, IComparable, IConvertible, IFormattable
    {
        if (m_eEnumValue != null && m_eEnumValue.GetType() == typeof(T))
        {
            return (T)(object)m_eEnumValue;
        }

        // default(T) is the zero value and cannot be told apart from a real zero member, so check
        // IsRewardType first, as GetDisplayString does.
        return default(T);
    }

    public string GetDisplayString(bool bWithColors)
    {
        string sResult = String.Empty;
        string sName = String.Empty;
        string sAmount = String.Empty;

        RenrenorColor? pColor = null;

        if (IsRewardType<SHOP_ITEM_CURRENCY>())
        {
            SHOP_ITEM_CURRENCY eCurrency = GetRewardEnum<SHOP_ITEM_CURRENCY>();

            // Templates are looked up by numeric text id; any <Name> and <Amount> placeholders are
            // replaced below.
            sResult = Lokaki.GetText(260);

            sName = Lokaki.GetEnumLokakiText(eCurrency);
            sAmount = RenrenorGeneralUtility.ThousandFormat(GetAmount());
        }
        else if (IsRewardType<PowerUpName>())
        {
            PowerUpName ePowerUp = GetRewardEnum<PowerUpName>();

            bool bIsUpgded = false;

            if (PowerupDataManager.HasInstance())
            {
                PowerupDataManager.PowerupItem pItem = PowerupDataManager.GetInstance().GetPowerupByName(ePowerUp);

                if (pItem != null)
                {
                    // Upgradable power-ups use the upgrade template and leave the amount empty.
                    if (pItem.Upgradable)
                    {
                        bIsUpgded = true;
                    }
                    else
                    {
                        sAmount = RenrenorGeneralUtility.ThousandFormat(GetAmount());
                    }

                    sName = Lokaki.GetText(pItem.pItemData.TitleId);
                }
            }

            // Falls back to the enum member name when the manager or item is absent or its title
            // text is empty.
            if (string.IsNullOrEmpty(sName))
            {
                sName = ePowerUp.ToString();
            }

            if (bIsUpgded)
            {
                sResult = Lokaki.GetText(261);
            }
            else
            {
                sResult = Lokaki.GetText(259);
            }
        }

        // For any other reward type the template stays empty, so the result is empty.
        sResult = sResult.Replace("<Name>", sName)
                         .Replace("<Amount>", sAmount);

        if (bWithColors)
        {
            pColor = GameUtility.GetEnumColor(GetRewardEnum());
        }

        // Colour is applied only when it was requested and GetEnumColor returned a value.
        if(pColor != null)
        {
            sResult = RenrenorNGUITools.BuildColouredText(sResult,(RenrenorColor)pColor);
        }

        return sResult;
    }



}
