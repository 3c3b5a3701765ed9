/*
 * Adds or removes the "vc" store item a little at a time instead of all at once, so a balance
 * changes over about maxTime seconds. GiveVirtualCurrency and TakeVirtualCurrency each start a
 * coroutine that splits the amount into equal chunks. Each coroutine pays one chunk through
 * StoreInventory per tick, and pays only the leftover once a whole chunk would overshoot. Separate
 * calls are not coordinated, so overlapping transfers run side by side.
 */
using System.Collections;
using Soomla.Store;
using UnityEngine;

public class CurrencyManager : MonoBehaviour
{
    public static CurrencyManager instance;

    float maxTime = 2.6f;
    float interval = 0.01f;
    /// <summary>
    /// Equals maxTime / interval (2.6 / 0.01), the most ticks either coroutine runs before its loop
    /// ends.
    /// </summary>
    float totalSlots = 260f;

    /// <summary>
    /// One cached wait shared by every tick. Each tick resumes no sooner than the next frame, so at
    /// low frame rates a transfer can take longer than maxTime.
    /// </summary>
    WaitForSeconds wait = new WaitForSeconds(0.01f);

    void Awake()
    {
        instance = instance == null ? this : instance;
    }

    public void GiveVirtualCurrency(int amount)
    {
        StartCoroutine(GivingVirtualCurrency(amount));
    }

    public void TakeVirtualCurrency(int amount)
    {
        StartCoroutine(TakingVirtualCurrency(amount));
    }

    IEnumerator GivingVirtualCurrency(int amount)
    {
        // The chunk is the amount spread over the ticks, rounded up. For 1010, 1010 / 2.6 × 0.01 ≈
        // 3.88 gives 4, so 252 ticks pay 1008, and the next tick pays the remaining 2 and stops.
        int vcToGivePerSlot = (int)Mathf.Ceil(amount / maxTime * interval);
        int totalGiven = 0;
        for (int i = 0; i < totalSlots; i++)
        {
            if (totalGiven + vcToGivePerSlot > amount)
            {
                StoreInventory.GiveItem("vc", amount - totalGiven);
                yield break;
            }
            else
            {
                StoreInventory.GiveItem("vc", vcToGivePerSlot);
                totalGiven += vcToGivePerSlot;
            }

            yield return wait;
        }
    }

    IEnumerator TakingVirtualCurrency(int amount)
    {
        // Same split as the giving coroutine; the final tick takes only what is left.
        int vcToTakePerSlot = (int)Mathf.Ceil(amount / maxTime * interval);
        int totalTaken = 0;
        for (int i = 0; i < totalSlots; i++)
        {
            if (totalTaken + vcToTakePerSlot > amount)
            {
                StoreInventory.TakeItem("vc", amount - totalTaken);
                yield break;
            }
            else
            {
                StoreInventory.TakeItem("vc", vcToTakePerSlot);
                totalTaken += vcToTakePerSlot;
            }

            yield return wait;
        }
    }
}
