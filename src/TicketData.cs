/*
 * A stored record whose Amf array is persisted as a base64 string. The getter decodes
 * amfTicketBase64Data once and caches the result. The setter encodes a value into that string, but
 * only while nothing is cached.
 */
using Amf;
using evbenia;
using System.IO;
using UnityEngine;
using evbenia.plugins;
using evbenia.integrations;

public sealed class TicketData : AbstractWriteableStorageData
{
    #region Properties
    // Данные активности
    private Amf3Array _amfTicketData;
    // Данные фон версии активности
    [DataStorageMetaInfo("amfTicketData", false)]
    public string amfTicketBase64Data;

    #endregion
    #region Constructors
    public TicketData() { }
    #endregion

    #region Methods
    // Активность
    public Amf3Array amfTicketData
    {
        get
        {
            // Cached after the first successful decode, so later changes to amfTicketBase64Data
            // are not seen.
            if (_amfTicketData != null)
                return _amfTicketData;

            MemoryStream memoryStream = null;
            try
            {
                // A null or malformed string, or a payload that is not an array, leaves the cache
                // null, so the getter returns null and tries decoding again on the next access.
                memoryStream = new MemoryStream(System.Convert.FromBase64String(amfTicketBase64Data));
                Amf3Parser reader = new Amf3Parser(memoryStream);
                _amfTicketData = (reader.ReadNextObject() as Amf3Array);
            }
            catch (System.Exception ex)
            {
                Debug.LogWarning(string.Format("Error convert base64 string to amf data! {0}", ex.ToString()));
            }
            finally
            {
                if (memoryStream != null)
                {
                    memoryStream.Close();
                    memoryStream.Dispose();
                    memoryStream = null;
                }
            }

            return _amfTicketData;
        }
        set
        {
            // Once the getter has decoded a value, assignments are refused with a warning.
            if (_amfTicketData != null)
            {
                Debug.LogWarning("Error! Ticket data alreadey set!");
                return;
            }
            MemoryStream memoryStream = new MemoryStream();
            try
            {
                var writer = new Amf3Writer(memoryStream);
                writer.Write(value);
                // The setter fills only the base64 string, not the cache; the next get decodes it
                // back.
                amfTicketBase64Data = System.Convert.ToBase64String(memoryStream.ToArray());
            }
            catch (System.Exception ex)
            {
                Debug.LogWarning(string.Format("Error convert amf data to base64 string! {0}", ex.ToString()));
            }
            finally
            {
                memoryStream.Close();
                memoryStream.Dispose();
                memoryStream = null;
            }

        }
    }
    #endregion
}
