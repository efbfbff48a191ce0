/*
 * Mutable bag of optional values carried with an event. Callers set only what they need, and the
 * id is -1 when not given.
 */
using UnityEngine;

public class EventParams 
{
	public UnityEngine.Vector3 Vector;
	public GameObject Target;
		
	private int _id;
	public int Id
    {
      get {return _id;}
      set
    	{
			_id = value;
		}
    }
	
	private bool _bool;
	private locationWindowParams _paramsLocation;

	
	public string actId;
    public string text;
    
	private long _longParam;
	private string _name;		
	
	public EventParams (int id = -1)	
	{
		Id = id;
	}
		
	public locationWindowParams GetLocationWindowParams()
	{
		return _paramsLocation;
	}
	
	/// <summary>
	/// Writes the location and level id into the held location-window params, which
	/// GetLocationWindowParams returns.
	/// </summary>
	public void SetLocationWindowParam(LocationData location, int levelId)
	{
		_paramsLocation.location = location;
		_paramsLocation.levelId = levelId;
	}
	
	public string name
    {
      get {return _name;}
      set {_name = value;}
    }
	
    public bool getBool
    {
      get {return _bool;}
      set {_bool = value;}
    }
	
    public long longParam
    {
      get {return _longParam;}
      set {_longParam = value;}
    }
	

}
