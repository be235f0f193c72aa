/*
 * Tests of the trigger manager: handlers registered under an enum or string key get the trigger's
 * parameters, can be limited to a number of calls, can cancel delivery to later handlers, and are
 * removed by owner or by key and delegate. Owner records every event, its parameters and its
 * last-call flag.
 */
using System.Collections.Generic;
using Solmevio.Trigger;
using Xunit;

public class TriggerTests
{
    private class Owner
    {
        public readonly List<RenrenorTriggerEvent> m_lEvents = new List<RenrenorTriggerEvent>();
        public readonly List<object[]> m_lParams = new List<object[]>();
        public readonly List<bool> m_lLastCall = new List<bool>();
        /// <summary>
        /// When set, the handler cancels each event it receives.
        /// </summary>
        public bool m_bCancel;

        public void On(RenrenorTriggerEvent pEvent)
        {
            m_lEvents.Add(pEvent);
            m_lParams.Add(pEvent.GetParams());
            m_lLastCall.Add(pEvent.IsLastCall());
            if (m_bCancel)
            {
                pEvent.Cancel();
            }
        }
    }

    [Fact]
    public void Handlers_receive_the_parameters_and_the_key_and_RemoveEvent_owner_stops_them()
    {
        Owner pA = new Owner();
        Owner pB = new Owner();
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnPowerupSelect, pA.On);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnPowerupSelect, pB.On);

        RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPowerupSelect, "Dash", 3);
        Assert.Equal("Dash", pA.m_lEvents[0].GetParam<string>(0));
        Assert.Equal(3, pA.m_lEvents[0].GetParam<int>(1));
        // A missing index answers the given default.
        Assert.Equal(-1, pA.m_lEvents[0].GetParam<int>(2, -1));
        Assert.Equal(GAME_TRIGGER.OnPowerupSelect, pA.m_lEvents[0].GetEventEnum<GAME_TRIGGER>());
        Assert.Single(pB.m_lEvents);

        // Removal by owner drops every handler on that object, so pA gets nothing more while pB
        // still does.
        RenrenorTriggerManager.RemoveEvent(pA);
        RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPowerupSelect, "Dash", 3);
        Assert.Single(pA.m_lEvents);
        Assert.Equal(2, pB.m_lEvents.Count);
        RenrenorTriggerManager.RemoveEvent(pB);
    }

    [Fact]
    public void A_listener_runs_its_remaining_calls_then_is_dropped()
    {
        Owner pA = new Owner();
        // The 2 limits the listener to two calls: the third trigger misses it, and IsLastCall is
        // true on the second.
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnDataDownloadFinish, pA.On, 2);
        for (int i = 0; i < 3; i++)
        {
            RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnDataDownloadFinish, i);
        }
        Assert.Equal(new[] { false, true }, pA.m_lLastCall);
        RenrenorTriggerManager.RemoveEvent(pA);
    }

    [Fact]
    public void String_keys_a_null_parameter_list_cancel_and_removal_by_key_and_delegate()
    {
        Owner pA = new Owner { m_bCancel = true };
        Owner pB = new Owner();
        RenrenorTriggerManager.AddEvent("OnAccountCreated", pA.On);
        RenrenorTriggerManager.AddEvent("OnAccountCreated", pB.On);

        // A null parameter list reaches handlers as an array holding one null, and a string key
        // gives no enum.
        RenrenorTriggerManager.TriggerEvent("OnAccountCreated", null);
        Assert.Null(pA.m_lEvents[0].GetEventEnum());
        Assert.Equal(new object[1], pA.m_lParams[0]);
        // pA, registered first, cancels the event, so pB is not called.
        Assert.Empty(pB.m_lEvents);

        // With pA removed by key and delegate nothing cancels, and pB gets its first event.
        RenrenorTriggerManager.RemoveEvent("OnAccountCreated", pA.On);
        RenrenorTriggerManager.TriggerEvent("OnAccountCreated", null);
        Assert.Single(pA.m_lEvents);
        Assert.Single(pB.m_lEvents);
        RenrenorTriggerManager.RemoveEvent(pB);
    }
}
