/*
 * Turns a single-finger touch stroke into a named gesture by feeding screen points to HyperGlyph
 * and matching the result against a caller-supplied list of glyph names. The component stays
 * disabled until StartRecognize enables it, so Update only tracks touches between StartRecognize
 * and StopRecognize. A touch start sets up the recognizer and an effect object, movement adds
 * points, and a touch end tries a match. A timer started on each touch forces a final callback,
 * possibly with null, once it runs out.
 */
using System.Collections.Generic;
using UnityEngine;

internal class GestureRecognizer : MonoBehaviour
{
    #region Private fields
    /// <summary>
    /// Marks that no finger is being tracked, so only one touch at a time drives a stroke.
    /// </summary>
    private const int		TOUCH_ID_NULL				= -1;
    private Camera			_guiCamera;
    private GameObject		_gestureFx;
    private List<string>	_glyphNames;
    private RecognizedCallback _recognizedCallback;
    private float			_timeout;
    private bool			_mouseButtonPressed;
    private int				_touchId;
    #endregion
    
    public GestureSet	gestureSet;
    public GameObject	gestureFxPrefab;
    public int			gestureVariantCount	= 3;
    public float		gestureMaxDuration	= 3f;
    public float		gestureAccuracy		= 0.9f;
    public float		gestureMinSize		= 0.2f;
    #region	MonoBehaviour
    
    private void Start()
    {
        _guiCamera	= GameManager.Get.guiCamera;
        // Disabled here so Update does nothing until StartRecognize is called.
        enabled		= false;
    }
    
    private void Update()
    {
        if(Input.touchCount > 0){
            // Only the first touch is examined, and a stroke is tied to the fingerId captured at
            // Began.
            Touch	e	= Input.touches[0];
            switch (e.phase) {
            case TouchPhase.Began:
                if(_touchId == TOUCH_ID_NULL){
                    _touchId = e.fingerId;
                    TouchBegan(e.position);
                }
                break;

            case TouchPhase.Moved:
                if(_touchId != TOUCH_ID_NULL && e.fingerId == _touchId){
                    TouchMoved(e.position);
                }
                break;
                
            case TouchPhase.Ended:
                if(_touchId != TOUCH_ID_NULL && e.fingerId == _touchId){
                    _touchId = TOUCH_ID_NULL;
                    TouchEnded(e.position);
                }
                break;
            }
        }
        if(_timeout > 0f){
            // Dividing by timeScale undoes game-time scaling, so the limit roughly follows real
            // time.
            _timeout -= Time.deltaTime / Time.timeScale;
            if(_timeout <= 0f){
                // Passing true forces the callback even when nothing matched, ending recognition.
                Recognize(true);
            }
        }
    }
    #endregion

    #region Touch message processing
    private void TouchBegan(Vector2 screenPoint)
    {
        HyperGlyph.Init(gestureSet, _glyphNames);
        _gestureFx = Instantiate(gestureFxPrefab) as GameObject;
        _gestureFx.transform.parent		= _guiCamera.transform;
        // Each new stroke restarts the full time window.
        _timeout						= gestureMaxDuration;
        AddPoint(screenPoint);
    }

    private void TouchMoved(Vector2 screenPoint)
    {
        AddPoint(screenPoint);
    }

    private void TouchEnded(Vector2 screenPoint)
    {
        // The end position is not added; only points from Began and Moved reach HyperGlyph.
        Recognize(false);
    }
    #endregion
    
    #region Public API
    public delegate void RecognizedCallback(string gestureName);
    
    public void StartRecognize(List<string> glyphNames, RecognizedCallback callback)
    {
        // Rotation invariance is switched on only when the exact name "gesture_o" is in the list.
        gestureSet.rotationInvariant	= glyphNames.Contains("gesture_o");
        _glyphNames						= glyphNames;
        _recognizedCallback				= callback;
        _mouseButtonPressed				= false;
        _touchId						= TOUCH_ID_NULL;
        enabled							= true;
    }
    #endregion
    
    private void AddPoint(Vector2 screenPoint)
    {
        if(!enabled){
            return;
        }
        HyperGlyph.AddPoint(screenPoint);
        if(_gestureFx != null){
            // The point is placed 5 units in front of the GUI camera so the effect follows the
            // finger.
            Vector3		point	= _guiCamera.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 5f));
            _gestureFx.transform.position = point;
        }
    }
    
    /// <summary>
    /// Stop recognition.
    /// Call from client.
    ///	After this is called callback is invalid
    /// </summary>
    public void StopRecognize()
    {
        enabled					= false;
        _glyphNames				= null;
        _recognizedCallback		= null;
        _timeout				= 0f;
        _mouseButtonPressed		= false;
        _touchId				= TOUCH_ID_NULL;
        DestroyGestureFx();
    }
    
    private string GetRecognizeResult()
    {
        if(!HyperGlyph.HasPoints()){
            return null;
        }
        HyperGlyphResult	result		= HyperGlyph.Recognize();
        // The threshold scales with screen width; with width 1000 and gestureMinSize 0.2 it is 200
        // pixels. A 150 by 300 stroke passes because only one side needs to reach it.
        float				minSize		= gestureMinSize * Screen.width;
        if(result.bounds.width < minSize && result.bounds.height < minSize){
            return null;
        }
        string				finalResult	= null;
        for(int i = 0; i < _glyphNames.Count; ++i){
            string			glyphname	= _glyphNames[i];
            if(result.glyphname == glyphname){
                finalResult			= glyphname;
                break;
            }
            // Matches numbered variants too; with gestureVariantCount 3, "gesture_o1" and
            // "gesture_o2" both map back to "gesture_o".
            for(int j = 1; j < gestureVariantCount; ++j){
                string		variant	= string.Format("{0}{1}", glyphname, j);
                if(result.glyphname == variant){
                    finalResult	= glyphname;
                    break;
                }
            }
            if(finalResult != null){
                break;
            }
        }
        // The score must be strictly greater than gestureAccuracy, so a score of exactly 0.9 is
        // rejected by default.
        if(finalResult != null && result.score > gestureAccuracy){
            return finalResult;
        }
        return null;
    }
    
    private void DestroyGestureFx()
    {
        if(_gestureFx != null){
            Destroy(_gestureFx);
            _gestureFx			= null;
        }
    }
    
    /// <summary>
    /// With once false, a failed match only removes the effect and leaves recognition running for
    /// another stroke.
    /// </summary>
    public void Recognize(bool once)
    {
        if(!enabled){
            return;
        }
        string	gesture	= GetRecognizeResult();
        if(gesture != null || once){
            _recognizedCallback(gesture);
            // Runs after the callback, so any StartRecognize made inside the callback is undone
            // here.
            StopRecognize();
            return;
        }
        DestroyGestureFx();
    }
}
