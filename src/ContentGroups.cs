/*
 * Keeps content-group blocking in line with override lists from the server. Init registers for the
 * content_group_override_list command and for ON_SEC events, and schedules a 10-second ON_SEC
 * timer. onCmdOk stores the received list. Each ON_SEC event runs UpdateContentGroupsState, which
 * first turns a pending list into fresh UserContentGroupOverrideData records, closing every group
 * and clearing old records beforehand. It then applies each record's time and level overrides to
 * discounts and holiday events, and blocks or unblocks the items of any group whose open state
 * changed. Each state change ends by firing ON_CONTENT_GROUP_UPDATE and committing sync events.
 */
using System;
using System.Collections.Generic;
using Amf;
using evbenia;
using evbenia.network;

public class ContentGroups : INetworkEvent
{
    /// <summary>
    /// Singleton instance, created on first access to Get.
    /// </summary>
    private static ContentGroups _instance;

    /// <summary>
    /// Last override list received from the server. It is held until ProcessOverridesData consumes
    /// it and sets it back to null, so each list is applied once.
    /// </summary>
    private Amf3Array _listOverrides;
    private bool _isInited;

    protected ContentGroups()
    {
    }

    public static ContentGroups Get
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ContentGroups();
            }

            return _instance;
        }
    }

    public void Init()
    {
        // Repeated Init calls return here, so the command listener and the ON_SEC listener and
        // timer are registered once.
        if (_isInited)
        {
            return;
        }

        _isInited = true;

        DRNetworkClient.Get.cmdReceiver.AddListener("content_group_override_list", this);

        EventManager.Get.AddListener((EngineEvent) EngineEventMessages.ON_SEC, OnEvent);
        // Each ON_SEC event reaching OnEvent drives UpdateContentGroupsState.
        EventManager.Get.AddTimerEvent(10f, (EngineEvent) EngineEventMessages.ON_SEC);
    }

    public void onCmdOk(string cmdName, Amf3Array cmdData)
    {
        // Other command names reaching this listener are ignored.
        if (!cmdName.Equals("content_group_override_list"))
        {
            return;
        }

        UserSettingsStorage.Get.setLong(USER_SETTING.CONTENT_GROUP_OVERRIDE_TIME,
                                        System.Convert.ToInt64(LgAmfFatClient.Get.contentGroupOverrideTime));
        // A missing list gives null, which ProcessOverridesData treats as nothing pending; a list
        // not yet processed is replaced by the new one.
        _listOverrides = AmfNetworkResponse.getValue<Amf3Array>(cmdData, "list", null);
    }

    public void onCmdError(string cmdName, Amf3Array cmdData)
    {
    }

    /// <summary>
    /// Marks every item of every stored content group as blocked, then notifies listeners. Groups
    /// that get no override record afterwards are not touched by the update loop, so they stay
    /// blocked.
    /// </summary>
    public void CloseAllGroups()
    {
        var sourcesSize = ContentGroupStorage.Get.Size();
        for (int i = 0; i < sourcesSize; ++i)
        {
            var groupData = ContentGroupStorage.Get.ObjectAt(i);
            EnumerateContentGroupItems(groupData.Id, groupItems => { groupItems.isBlockedGroupContent = true; });
        }

        sendUpdateEvent();
    }

    /// <summary>
    /// Applies any pending list, then, for every stored override record, reapplies its field
    /// overrides. Only when isNeedOpen differs from the saved isOpen does it save the new state and
    /// block or unblock that group's items.
    /// </summary>
    public void UpdateContentGroupsState()
    {
        ProcessOverridesData();

        var userStorage = UserContentGroupOverrideStorage.Get;
        // Record saves made inside the loop fall between Begin and Commit on the first storage
        // writer.
        var storageWriter = StorageManager.Get.StorageWriters[0];
        storageWriter.Begin();

        UserContentGroupOverrideData userData = null;
        var userStorageSize = userStorage.Size();
        for (int i = 0; i < userStorageSize; ++i)
        {
            userData = userStorage.ObjectAt(i);
            // Field overrides are reapplied on every call, even when the open state does not
            // change.
            OverrideContentGroupItems(userData);

            var newState = userData.isNeedOpen;
            if (userData.isOpen != newState)
            {
                userData.isOpen = newState;
                userStorage.SaveObject(userData);
                // ChangeState fires its own update event for each changed group, in addition to
                // the one fired after the loop.
                ChangeState(userData.contentGroupId, newState);
            }
        }

        storageWriter.Commit();
        sendUpdateEvent();
    }

    private void OverrideContentGroupItems(UserContentGroupOverrideData groupData)
    {
        // A group id missing from ContentGroupStorage leaves all fields unchanged.
        var itemData = ContentGroupStorage.Get.GetContentGroup(groupData.contentGroupId);
        if (itemData == null)
        {
            return;
        }

        var itemsSize = itemData.listItemsData.Count;
        for (int j = 0; j < itemsSize; j++)
        {
            OverrideFields(groupData, itemData.listItemsData[j]);
        }
    }

    /// <summary>
    /// Sets the blocked flag to the inverse of isOpen on every item of the group that resolves; for
    /// example, isOpen true gives isBlockedGroupContent false.
    /// </summary>
    public void ChangeState(int groupId, bool isOpen)
    {
        EnumerateContentGroupItems(groupId, groupItems => { groupItems.isBlockedGroupContent = !isOpen; });
        sendUpdateEvent();
    }

    private void OnEvent(EngineEvent evnt, EventData eventData)
    {
        if (evnt != (EngineEvent) EngineEventMessages.ON_SEC)
        {
            return;
        }

        UpdateContentGroupsState();
    }

    /// <summary>
    /// Rebuilds override records from the pending list. All groups are closed and stored records
    /// are cleared first, so the records reflect only the latest list.
    /// </summary>
    private void ProcessOverridesData()
    {
        if (_listOverrides == null)
        {
            return;
        }

        CloseAllGroups();
        UserContentGroupOverrideStorage.Get.Clear(true);

        foreach (KeyValuePair<string, object> item in _listOverrides.AssociativeArray)
        {
            // Entries whose value is not an Amf3Array are skipped.
            var overrideItem = item.Value as Amf3Array;
            if (overrideItem == null)
            {
                continue;
            }

            // The value -1 is the default when content_group_id is absent, so entries without an
            // id are skipped.
            var groupId = AmfNetworkResponse.getValue(overrideItem, "content_group_id", -1);
            if (groupId == -1)
            {
                continue;
            }

            var userStorage = UserContentGroupOverrideStorage.Get;
            UserContentGroupOverrideData newData = userStorage.MakeNewObject();
            newData.SyncObject(overrideItem);
            // Records that SyncObject leaves invalid are not saved.
            if (!newData.isValid)
            {
                continue;
            }

            userStorage.SaveObject(newData);
        }

        _listOverrides = null;
    }

    /// <summary>
    /// Looks up the group, resolves each item through getItem and calls processItem only for items
    /// that resolve. An unknown group id does nothing.
    /// </summary>
    private void EnumerateContentGroupItems(int groupId, Action<IContentGroupItem> processItem)
    {
        var groupData = ContentGroupStorage.Get.GetContentGroup(groupId);
        if (groupData == null)
        {
            return;
        }

        var itemsSize = groupData.listItemsData.Count;
        IContentGroupItem groupItems;
        for (int i = 0; i < itemsSize; ++i)
        {
            groupItems = getItem(groupData.listItemsData[i]);
            if (groupItems != null)
            {
                processItem(groupItems);
            }
        }
    }

    /// <summary>
    /// Only store_discounts and events receive overrides; other types are left unchanged. An
    /// override value of zero or less leaves the matching field as it is.
    /// </summary>
    private void OverrideFields(UserContentGroupOverrideData overrideData, ContentGroupItemData itemData)
    {
        switch (itemData.ObjectType)
        {
            case "artifact_artikuls":
                break;
            case "bonuses":
                break;
            case "quests":
                break;
            case "rooms":
                break;
            case "artifact_sets":
                break;
            case "store_discounts":
                DiscountData discountData = DiscountStorage.Get.GetDiscountById(itemData.ObjectId);
                UserDiscountData userDiscountData = UserDiscountStorage.Get.GetDiscountData(itemData.ObjectId);
                if (discountData != null)
                {
                    if (overrideData.TimeRestart > 0)
                    {
                        discountData.TimeRestart = overrideData.TimeRestart;
                    }

                    if (overrideData.levelMin > 0)
                    {
                        discountData.Level = overrideData.levelMin;
                    }

                    if (overrideData.timeStart > 0)
                    {
                        discountData.TimeStart = overrideData.timeStart;
                    }

                    if (overrideData.timeEnd > 0)
                    {
                        discountData.TimeEnd = overrideData.timeEnd;
                    }

                    if (userDiscountData != null && overrideData.TimeRestart > 0)
                    {
                        userDiscountData.NeedRestart = true;
                        // The user's restart time is the discount's Timeout plus the override
                        // TimeRestart; for example, Timeout 100 and TimeRestart 50 give 150.
                        userDiscountData.TimeRestart = discountData.Timeout + overrideData.TimeRestart;
                    }
                }

                break;
            case "meta_quests":
                break;
            case "events":
                HolidayEventData eventData = HolidayEventStorage.Get.GetEvent(itemData.ObjectId);
                UserHolidayEventData uEventData = UserHolidayEventStorage.Get.GetUserEvent(itemData.ObjectId);
                if (eventData != null)
                {
                    if (overrideData.timeStart > 0)
                    {
                        eventData.timeStart = overrideData.timeStart;
                    }

                    if (overrideData.timeEnd > 0)
                    {
                        eventData.timeEnd = overrideData.timeEnd;
                    }

                    if (uEventData != null)
                    {
                        // The user's timeLifeEnd takes overrideData.timeEnd without the
                        // greater-than-zero test used for the event's own fields.
                        uEventData.timeLifeEnd = overrideData.timeEnd;
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Maps ObjectType to its storage lookup. Unmatched types return null, so callers skip those
    /// items.
    /// </summary>
    private static IContentGroupItem getItem(ContentGroupItemData itemData)
    {
        switch (itemData.ObjectType)
        {
            case "artifact_artikuls":
                return ArtikulsStorage.Get.artikul(itemData.ObjectId);
            case "bonuses":
                return BonusesStorage.Get.getBonus(itemData.ObjectId);
            case "quests":
                return QuestsStorage.Get.getQuest(itemData.ObjectId);
            case "rooms":
                return LocationsStorage.Get.getLocation(itemData.ObjectId);
            case "artifact_sets":
                return SetStorage.Get.getSet(itemData.ObjectId);
            case "store_discounts":
                return DiscountStorage.Get.GetDiscountById(itemData.ObjectId);
            case "meta_quests":
                return MetaQuestStorage.Get.GetQuest(itemData.ObjectId);
            case "events":
                return HolidayEventStorage.Get.GetEvent(itemData.ObjectId);
        }

        return null;
    }

    /// <summary>
    /// Fires ON_CONTENT_GROUP_UPDATE and commits sync events immediately.
    /// </summary>
    private void sendUpdateEvent()
    {
        EventManager.Get.FireEvent((EngineEvent) EngineEventMessages.ON_CONTENT_GROUP_UPDATE);
        EventManager.Get.CommitSyncEvents();
    }
}
