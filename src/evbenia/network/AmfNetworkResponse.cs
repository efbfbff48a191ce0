/*
 * Turns the raw bytes of a NetworkResponse into an AMF3 array, a status code and an error string,
 * all set once by the constructor. The constructor uses readNormal for a single AMF3 object or
 * readMultipack for a run of length-prefixed frames. It then rejects a missing or empty result and
 * reads "status" from the parsed data. Callers test ok(), or use the instance directly as a
 * condition, then read fields with getField and getValue.
 */
using System;
using System.IO;
using Amf;

namespace evbenia.network
{
    public class AmfNetworkResponse
    {
        /// <summary>
        /// multipack defaults to true, so callers that pass nothing get the framed format.
        /// </summary>
        public AmfNetworkResponse(NetworkResponse response, bool multipack = true)
        {
            // Returning here leaves _status at 0, so ok() fails only because of the copied error.
            if (!string.IsNullOrEmpty(response.error))
            {
                _error = response.error;
                UnityEngine.Debug.LogWarning("Bad network " + response.request.getUrl() + " response " + _error);
                return;
            }

            if (multipack)
            {
                if (!readMultipack(response.data))
                    return;
            }
            else
            {
                if (!readNormal(response.data))
                    return;
            }

            UnityEngine.Debug.Log("Response on request, URL = " + response.request.getUrl()
                + ", TYPE = " + response.request.type + ", CTYPE = " + response.request.ctype);

            DebugNetworkInfo.debugInfo(_amfData, "RESPONSE");

            // This catches an empty body in multipack mode: zero bytes skip the frame loop,
            // readMultipack returns true, and the wrapper array holds no items.
            if(_amfData == null || !(_amfData is Amf3Array) || ((Amf3Array)_amfData).AssociativeArray.Count == 0 && ((Amf3Array)_amfData).DenseArray.Count == 0)
            {
                UnityEngine.Debug.LogWarning("Amf data not valid!");
                _error = STD_NETWORK_ERROR;
                return;
            }

            if (multipack)
            {
                // readMultipack stores only Amf3Array frames, so the first frame carries the
                // status; later frames stay in result unchecked.
                Amf3Array mainData = ((Amf3Array)_amfData).DenseArray[0] as Amf3Array;
                if (mainData == null)
                {
                    _status = 0;
                }
                else
                {
                    // Only the first frame supplies the status. When its "status" field is not a
                    // bool, getValue returns the default, true when the field is there, and the raw
                    // value is cast to int. A missing field or a real bool false gives 1005 instead.
                    if(getValue<bool>(mainData, "status", mainData.AssociativeArray.ContainsKey("status")))
                    {
                        _status = (int)mainData.AssociativeArray["status"];
                    }
                    else
                    {
                        _status = 1005;
                    }                       
                }
            }
            else
            {
                // Single-object replies carry status at the top level, with no type check or
                // fallback.
                _status = (int)((Amf3Array)_amfData).AssociativeArray["status"];
            }
        }

        /// <summary>
        /// This is the error text for local failures. readNormal passes it through
        /// LocalizationStorage before adding the exception text, while readMultipack adds the
        /// exception text to the raw key.
        /// </summary>
        private static string STD_NETWORK_ERROR = "err.io";

        /// <summary>
        /// Parses the whole body as one AMF3 object; a value that is not an Amf3Array fails just
        /// like a parser exception.
        /// </summary>
        private bool readNormal(byte[] data)
        {
            MemoryStream ms = null;

            try
            {
                ms = new MemoryStream(data);
                Amf3Parser parser = new Amf3Parser(ms);
                _amfData = parser.ReadNextObject() as Amf3Array;           
            }
            catch (Exception e)
            {
                _error = LocalizationStorage.text(STD_NETWORK_ERROR) + ". " + e.ToString();
                UnityEngine.Debug.LogError("Can't parse amf data! Error: ");
            }
            finally
            {
                if (ms != null) 
                {
                    ms.Close();
                    ms.Dispose();
                    ms = null;
                }
            }

            // Covers both a thrown parse and a non-array result; an exception message set in the
            // catch is kept, not replaced.
            if (_amfData == null)
            {
                if (string.IsNullOrEmpty(_error))
                {
                    _error = STD_NETWORK_ERROR;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each frame is a 4-byte big-endian length followed by that many AMF3 bytes; frames are
        /// parsed in order and appended to a fresh wrapper's DenseArray. A bad frame stops with an
        /// error, leaving earlier frames in the wrapper.
        /// </summary>
        private bool readMultipack(byte[] data)
        {
			// A single zero byte counts as an empty reply: returning false with status 0 and no
			// error stops the constructor, so ok() is true while result stays null.
			if (data.Length == 1 && data[0] == 0) {
				_status = 0;
				return false;
			}
			
            _amfData = new Amf3Array();

            int startIndex = 0;
            int remainData = data.Length;

            Byte[] bytes = new Byte[4];

            while(remainData != 0)
            {
                if(remainData < 4)
                {
                    UnityEngine.Debug.LogError("Wrong answer size " + remainData);
                    _error = STD_NETWORK_ERROR;
                    return false;
                }

                Array.Copy(data, startIndex, bytes, 0, 4);

                // On little-endian hosts the prefix bytes are flipped first; 00 00 01 2C gives
                // 300.
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(bytes);

                int answerSize = BitConverter.ToInt32(bytes, 0);

                remainData -= 4;
                startIndex += 4;

                // For example, a 10-byte body with prefix 8 leaves 6 bytes after the prefix, so 8
                // is rejected.
                if(answerSize == 0 || remainData < answerSize)
                {
                    UnityEngine.Debug.LogError("Wrong amf size " + answerSize + " vs " + remainData);
                    _error = STD_NETWORK_ERROR;
                    return false;
                }

                Amf3Array amfItem = null;

                MemoryStream ms = null;

                try
                {
                    // The stream covers only this frame's slice, so the parser cannot read into
                    // the next prefix.
                    ms = new MemoryStream(data, startIndex, answerSize);
                    Amf3Parser parser = new Amf3Parser(ms);

                    amfItem = parser.ReadNextObject() as Amf3Array;
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("Can't parse amf data!");
                    _error = STD_NETWORK_ERROR + ". " + e.ToString();                    
                }
                finally
                {
                    if (ms != null)
                    {
                        ms.Close();
                        ms.Dispose();
                        ms = null;
                    }
                }

                if (amfItem == null)
                {
                    if (string.IsNullOrEmpty(_error))
                    {
                        _error = STD_NETWORK_ERROR;
                    }
                    return false;
                }

                ((Amf3Array)_amfData).DenseArray.Add(amfItem);

                // Advancing both counters by the frame size keeps startIndex + remainData equal to
                // data.Length, so the loop ends exactly at the buffer's end.
                startIndex += answerSize;
                remainData -= answerSize;
            }

            return true;
        }

        #region Common Interface

        private int _status = 0; 
        public bool ok()
        {
            // A non-zero server status or any stored error fails the check; neither changes after
            // the constructor.
            return _status == 0 && string.IsNullOrEmpty(_error);
        }
        public int status
        {
            get { return _status; }
        }

        private string _error = string.Empty;
        public string error
        {
            get { return _error; }
        }

        private Amf3Array _amfData;
        public Amf3Array result
        {
            get { return _amfData; }
        }

        /// <summary>
        /// readMultipack adds frames only to DenseArray, so in that mode fields sit inside the
        /// frames and are read with the static overloads on result.DenseArray items.
        /// </summary>
        public object getField(string name)
        {
            return getField(_amfData, name);
        }

        /// <summary>
        /// A missing field returns defValue silently; a field of another type logs a warning first,
        /// e.g. an int read with C = bool gives defValue.
        /// </summary>
        public C getValue<C>(string name, C defValue)
        {
            object obj = getField(name);

            if (obj is C)
                return (C)obj;

            if (obj != null)
                UnityEngine.Debug.LogWarning("Field " + name + " has type " + obj.GetType().ToString() + " but " + defValue.GetType().ToString());

            return defValue;
        }

        #endregion

        #region Static

        /// <summary>
        /// A missing key gives null, so callers cannot tell an absent field from one stored as
        /// null.
        /// </summary>
        public static object getField(Amf3Array data, string name)
        {
            if (data.AssociativeArray.ContainsKey(name))
                return data.AssociativeArray[name];

            return null;
        }

        public static C getValue<C>(Amf3Array data, string name, C defValue)
        {
            object obj = getField(data, name);

            if (obj is C)
                return (C)obj;

            if (obj != null)
                UnityEngine.Debug.LogWarning("Field " + name + " has type " + obj.GetType().ToString() + " but " + defValue.GetType().ToString());

            return defValue;
        }

        /// <summary>
        /// Together with operator false this allows if (response) as a test of ok().
        /// </summary>
        public static bool operator true(AmfNetworkResponse obj)
        {
            return obj.ok();
        }

        public static bool operator false(AmfNetworkResponse obj)
        {
            return !obj.ok();
        }

        #endregion
    }
}
