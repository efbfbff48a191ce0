/*
 * Holds info window texts from the "info_windows" table as a singleton that only its Get property
 * can create. The rows are keyed by their string code through a unique hash index. Each row stores
 * button codes, and the row's private helpers resolve them through InfoWindowButtonStorage.
 */
using System;
using evbenia;
using UnityEngine;

public sealed class InfoWindowData : AbstractStorageData
{
    public InfoWindowData()
    {
    }

    [evbenia.DataStorageMetaInfo("code")]
    public String code { get; set; }

    [evbenia.DataStorageMetaInfo("title")]
    public String title { get; set; }

    [evbenia.DataStorageMetaInfo("text")]
    public String text { get; set; }

    [evbenia.DataStorageMetaInfo("text_action")]
    public String textAction { get; set; }

    [evbenia.DataStorageMetaInfo("button2")]
    public String button2 { get; set; }

    [evbenia.DataStorageMetaInfo("button1")]
    public String button1 { get; set; }

    [evbenia.DataStorageMetaInfo("flags")]
    public int flags { get; set; }

    [evbenia.DataStorageMetaInfo("avatar")]
    public int avatar { get; set; }

    /// <summary>
    /// The left button resolves button1 and the right resolves button2, the reverse of their
    /// declaration order.
    /// </summary>
    InfoWindowButtonData getLeftBtnData( )
    {
        return InfoWindowButtonStorage.Get.getButton( button1 );
    }

    InfoWindowButtonData getRightBtnData( )
    {
        return InfoWindowButtonStorage.Get.getButton( button2 );
    }
}

public sealed class InfoWindowStorageCodeIndex : HashUniqueIndex<InfoWindowData, string>
{
    public InfoWindowStorageCodeIndex()
    {
    }

    public override string GetIndexField(InfoWindowData data)
    {
        return data.code;
    }
}

[DataStorageMetaInfo("info_windows")]
public sealed class InfoWindowStorage : AbstractDataStorage<InfoWindowData>
{
    private static InfoWindowStorage _instance;

    /// <summary>
    /// The constructor is private, so the Get property is the only way to obtain the storage.
    /// </summary>
    private InfoWindowStorage()
    {
        AddIndex(new InfoWindowStorageCodeIndex());
    }

    public static InfoWindowStorage Get
    {
        get
        {
            if (_instance == null)
            {
                _instance = new InfoWindowStorage();
            }
            return (_instance);
        }
    }

    public InfoWindowData GetInfoWindowData(string code)
    {
        // INDEX.CODE selects the code index, the only index this storage adds.
        return (SearchItemStringKey((int)INDEX.CODE, code));
    }

    public enum INDEX
    {
        CODE,
    }
}
