/*
 * Loads deploy metadata, game data, language data and level files, each stored as an AMF3 file,
 * from an in-app deploy path and an external deploy path. The DeployData constructor reads
 * meta.amf3 and then, in order, parses the dotted version, sorts the listed files into plain
 * deploy files and hashed level files, and picks the language files. DeployData reads the data
 * file and the language file lazily on first access and caches them. LevelFilesList keeps static
 * level folder paths, wipes the external level folder whenever the stored game version changes,
 * and compares level hashes with another deploy to find the files to download. Two deploys can be
 * compared by their version numbers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace evbenia.network
{
/// <summary>
/// Maps each level file name to the hash listed for it in a deploy's meta file.
/// </summary>
public sealed class LevelFilesList
{
    /// <summary>
    /// Both static paths are set by InitLevelsPath and are read by CheckUpdateVersion and
    /// DeployData.levelDataByFileName.
    /// </summary>
    static public string levelsPathInAppl { get; set; }
    static public string levelsPathExternal { get; set; }

    
    Dictionary<string, string> _listDataFile = new Dictionary<string, string>();
   

    public LevelFilesList()
    {
        
    }

    private static readonly string VERSION = "version";
    private static readonly string VERSION_CODE = "vercode";

    /// <summary>
    /// Sets both level folder paths to a "levels" subfolder and immediately runs the version check,
    /// so call it before any level is read.
    /// </summary>
    static public void InitLevelsPath( string gameDeployPathInApp, string gameDeployPathExt)
    {
        LevelFilesList.levelsPathInAppl = System.IO.Path.Combine( gameDeployPathInApp, "levels" );
        LevelFilesList.levelsPathExternal = System.IO.Path.Combine(gameDeployPathExt, "levels");


        LevelFilesList.CheckUpdateVersion();
    }

    public static void CheckUpdateVersion()
    {
        // Before InitLevelsPath has run there is no external folder to manage, so the check does
        // nothing.
        if (string.IsNullOrEmpty(LevelFilesList.levelsPathExternal))
        {
            return;
        }
        
        string version = SharedSettings.Get.getValue<string>( LevelFilesList.VERSION, string.Empty );
        string vercode = SharedSettings.Get.getValue<string>( LevelFilesList.VERSION_CODE, string.Empty );

        // A mismatch in either the version or the version code, including the empty default on
        // first run, counts as an update.
        if(!GameInfo.Get.version.Equals( version ) || 
            !GameInfo.Get.vercode.Equals( vercode ))
        {
            try
            {
                // Cached level files from an older build are removed recursively, and a failure is
                // only logged so startup continues.
                System.IO.Directory.Delete( LevelFilesList.levelsPathExternal, true);
            }
            catch(Exception e)
            {
                Debug.LogWarning( string.Format( "Remove 'levels' directory error: {0}" , e.Message ) );
            }
            // The new version is stored even when the delete failed, so the wipe happens once per
            // version change.
            SharedSettings.Get.setValue<string>( VERSION, GameInfo.Get.version, true );
            SharedSettings.Get.setValue<string>(VERSION_CODE, GameInfo.Get.vercode, true);
           
        }

        // Ensures the external level folder exists whether or not it was just wiped.
        if (!System.IO.Directory.Exists(LevelFilesList.levelsPathExternal))
        {
            System.IO.Directory.CreateDirectory(LevelFilesList.levelsPathExternal);
        }
        
    }

    public Dictionary<string, string> listDataFile
    {
        get
        {
            return _listDataFile;
        }
    }

    public void AddLevelData( string fileName, string hash )
    {
        _listDataFile[fileName] = hash;
    }

    /// <summary>
    /// Lists the files of compareData that are missing here or have a different hash, each as a
    /// pair of a path under the other deploy's version and the bare file name; files found only in
    /// this list are not returned, and a null compareData returns null.
    /// </summary>
    public List<Pair<string, string>> NeedsUpdateFiles( DeployData compareData )
    {
        if(compareData == null)
        {
            return null;
        }
        List<Pair<string, string>> filesToLoad = new List<Pair<string, string>>();

        Dictionary<string, string> comparingList = compareData.levelFilesList.listDataFile;

        List<string> keys = new List<string> ( comparingList.Keys );

        for (int i = 0; i < keys.Count; i++)
        {
            string fileName = keys[i];

            // Check fileName existing
            if (_listDataFile.ContainsKey(fileName))
            {
                string firstHashStr = comparingList[fileName];
                string secondHashStr = _listDataFile[fileName];

                // Example: if compareData has version "1.2" and "a.mag" has a different hash here,
                // the pair ("1.2/a.mag", "a.mag") is added.
                if (secondHashStr.Equals(firstHashStr))
                {
                    continue;
                }
            }

            filesToLoad.Add(new Pair<string, string>(compareData.version + "/" + fileName, fileName));

        }

        return filesToLoad;

    }
    
}

/// <summary>
/// One deploy read from disk; it only converts to true after the metadata, the file list and at
/// least one language file name have all been resolved.
/// </summary>
public class DeployData
{
    static public string DF_VERSION = "deploy_version";
    static public string DF_FILE = "deploy_file";
    static public string DF_FILES = "files";
    static public string DF_DEFLANG = "lang_default";
    static public string DF_LANGS = "langs";
    static public string DF_INIT = "init";

    /// <summary>
    /// Set when an in-app path is given; it makes every read go through the WWW route, including
    /// level reads.
    /// </summary>
    bool isReadFromWWW;
    bool isInit;

    /// <summary>
    /// True only when the salted MD5 of the code returned while reading the data file equals the
    /// init value from the metadata; it is set on first access to data.
    /// </summary>
    public bool init1 { get; private set; }

    HashSet<string>         files = new HashSet<string>();

    LevelFilesList _levelFilesList = new LevelFilesList();

    public LevelFilesList levelFilesList
    {
        get
        {
            return _levelFilesList;
        }
    }

    /// <summary>
    /// Numeric parts of the dotted version, compared by the &lt; and &gt; operators.
    /// </summary>
    List<int> intVer = new List<int>();
    string _version = string.Empty;

    Amf.Amf3Array _data;

    string _dataFile = string.Empty;
    string dataPath = string.Empty;

    HashSet<string>         langs = new HashSet<string>();
    string                  _defLangFile = string.Empty;
    string      defLangPath = string.Empty;


    string _langFile = string.Empty;
    string      langPath = string.Empty;

    string _needLangUpdate = string.Empty;

    Amf.Amf3Array _lang;
    string deployPathFirst = string.Empty;
    string deployPathSecond = string.Empty;
    string init = string.Empty;
    
    /// <summary>
    /// With only an external path, files are read from it directly; with an in-app path as well,
    /// the in-app path comes first and the external path becomes a per-version fallback; an empty
    /// external path leaves the deploy uninitialised.
    /// </summary>
    public DeployData( string deployPathInExt, string deployPathInAppl = null, bool isCheckingFileExist = false)
    {
        if(string.IsNullOrEmpty( deployPathInExt))
        {
            return;
        }
        // if we have AppL path, becomulf it's priority
        if (string.IsNullOrEmpty(deployPathInAppl))
        {
            deployPathFirst = LgAmfDeployManager.normalizePath( deployPathInExt );
        }
        else
        {
            this.isReadFromWWW = true;
            deployPathFirst = LgAmfDeployManager.normalizePath(deployPathInAppl);
            deployPathSecond = LgAmfDeployManager.normalizePath(deployPathInExt);
        }
        Amf.Amf3Array md;
        loadMetaData( out md );

        // A missing or empty meta file stops construction here, leaving the deploy uninitialised.
        if(md == null || md.AssociativeArray.Count == 0)
        {
            return;
        }
        fillVersion( md );
        fillDeployAndLangInfo( md, isCheckingFileExist );
    }

    /// <summary>
    /// Reads meta.amf3 from the first deploy path, warns when the file is empty or lacks a required
    /// key, and otherwise keeps the init value for the data check.
    /// </summary>
    void loadMetaData( out Amf.Amf3Array metaData )
    {
        metaData = null;
        var metaFileName = deployPathFirst + "meta.amf3";
        string code = null;

        metaData = LgAmfDeployManager.readAmfFile( metaFileName, ref code, isReadFromWWW );

        if (metaData == null || metaData.AssociativeArray.Count == 0)
        {
            Debug.LogWarning( string.Format("Wrong deploy meta in {0}", metaFileName ));
            return;
        }

        if (!metaData.AssociativeArray.ContainsKey( DF_VERSION ) ||
            !metaData.AssociativeArray.ContainsKey( DF_FILE ) ||
            !metaData.AssociativeArray.ContainsKey( DF_FILES ) ||
            !metaData.AssociativeArray.ContainsKey( DF_DEFLANG ) ||
            !metaData.AssociativeArray.ContainsKey( DF_LANGS ) || 
            !metaData.AssociativeArray.ContainsKey(DF_INIT))
        {
            Debug.LogWarning( string.Format("No required fields in meta {0}" , metaFileName ));
            return;
        }
        Debug.Log( string.Format( "Metadata from path {0} loading!", metaFileName ) );

        init = AmfNetworkResponse.getValue<string>( metaData, DF_INIT, init );
    }

    /// <summary>
    /// Parses the version, e.g. "1.4.12" into 1, 4 and 12, and warns and stops on fewer than two
    /// parts or a non-numeric part.
    /// </summary>
    void fillVersion( Amf.Amf3Array amfData )
    {
        _version = amfData.AssociativeArray[DF_VERSION] as string;
        
        var verStr = _version.Split( '.' );
        if (verStr.Length < 2)
        {
            Debug.LogWarning( string.Format("Bad deploy version {0}", _version ));
            return;
        }

        for (int i = 0; i < verStr.Length; i++)
        {
            string str = verStr[i];
            int intVal = 0;
            try
            {
                intVal = Convert.ToInt32( str );
            }
            catch (Exception e)
            {
                Debug.LogWarning( string.Format("Wrong deploy version format {0} in meta.amf3 error {1}", 
                    _version, e.Message) );
                return;
            }
            intVer.Add( intVal );            
        }


        // The fallback path gets a version subfolder, e.g. the external path plus "1.4.12", which
        // is created if it is absent.
        if (!string.IsNullOrEmpty(deployPathSecond))
        {
            // last //
            deployPathSecond = LgAmfDeployManager.normalizePath(deployPathSecond + _version);
            
            if (!System.IO.Directory.Exists(deployPathSecond))
            {
                System.IO.Directory.CreateDirectory(deployPathSecond);
            }
        }
        else
        {
            // last //
            deployPathFirst = LgAmfDeployManager.normalizePath(deployPathFirst);
        }

    }

    /// <summary>
    /// Sorts the listed files into plain deploy files and hashed level files, then chooses the
    /// language and default language file names.
    /// </summary>
    void fillDeployAndLangInfo(Amf.Amf3Array amfData, bool isCheckingFileExist )
    {
        // Filling deploy //

        _dataFile = (string)amfData.AssociativeArray[DF_FILE];
        Amf.Amf3Array af = (Amf.Amf3Array)amfData.AssociativeArray[DF_FILES];
        foreach ( string s in af.DenseArray )
        {
            // An entry with a "|" goes to the level list as name plus hash; an entry without one
            // is a plain deploy file.
            string[] splited = s.Split('|'); //ex "littleHouse.mag|9128397djfjf2r39r08ufk"
            if (splited.Length > 0)
            {
                if (splited.Length == 1) // items and dialogue are one file
                {
                    Debug.Log(string.Format("Deploy file {0}", s));
                    files.Add( splited[0] );
                }
                else
                {
                    _levelFilesList.AddLevelData( splited[0], splited[1] );
                }
            }
        }
        // With existence checking, reading the data property here loads and caches the data file
        // early and stops initialisation if it cannot be read.
        if (isCheckingFileExist)
        {
            dataPath = deployPathFirst + _dataFile;
            if (data == null)
            {
                Debug.LogWarning( string.Format("Data file in deploy, path: {0}, not found. Deploy not valid!", dataPath) );
                return;
            }
        }
        // Filling lang //
        Amf.Amf3Array lf = (Amf.Amf3Array)amfData.AssociativeArray[DF_LANGS];
        foreach (string s in lf.DenseArray)
        {
            Debug.Log( string.Format( "Lang file {0}", s ) );
            langs.Add( s );
        }

        string defLang = (string)amfData.AssociativeArray[DF_DEFLANG];
        string llang = GameInfo.Get.lang;

        Debug.Log( string.Format( "gameInfo.lang = {0}", llang ) );
        Debug.Log( string.Format( "deflang = {0}", defLang ) );

        // A game language that the deploy does not list falls back to the default language.
        if(!langs.Contains( llang ))
        {
            llang = defLang;
            Debug.Log( string.Format( "Using deflang = {0}", llang ) );
        }

        string llang2 = "lang_" + llang;
        string Dlang = "lang_" + defLang;

        // Each language file is matched by substring, e.g. "lang_en" finds "lang_en.amf3"; when
        // the game language fell back, both names end up on the same file.
        foreach(var l in files)
        {
            if (l.Contains( Dlang ))
            {
                _defLangFile = l;
            }
            if(l.Contains(llang2))
            {
                _langFile = l;
            }
        }

        langPath = deployPathFirst + _langFile;
        defLangPath = deployPathFirst + _defLangFile;

        // Initialisation fails when neither language file name was found, or when existence
        // checking is on and no language data can be loaded.
        if ((string.IsNullOrEmpty(_langFile) && string.IsNullOrEmpty(_defLangFile)) ||
            (isCheckingFileExist && langData == null))
        {
            Debug.LogWarning( string.Format("No any lang file in deploy {0}. Deploy not valid!", deployPathFirst) );
            return;
        }

        Debug.Log( string.Format( "Def lang path {0}, lang file path{1}", defLangPath, langPath ) );

        isInit = true;

    }

    public string version
    {
        get
        {
            return _version;
        }
    }

    public string dataFile
    {
        get
        {
            return _dataFile;
        }
    }

    /// <summary>
    /// Reads the data file on first access and caches it; dataPath is set only during existence
    /// checking in the constructor.
    /// </summary>
    public Amf.Amf3Array data
    {
        get
        {
            if (_data == null)
            {
                
                var code = String.Empty;
                _data = LgAmfDeployManager.readAmfFile( dataPath, ref code, isReadFromWWW );
                // The code from the read is hashed with the application salt and compared with the
                // init value from the metadata to set init1.
                code = EncryptionHelper.Get.Md5Sum( code + LgAmfDeployManager.APP_INIT_SOLT, true );
                init1 = !string.IsNullOrEmpty( code ) && !string.IsNullOrEmpty( init ) && init.Equals( code );
                if (_data != null)
                {
                    Debug.Log( string.Format("Trying data file {0}", dataPath) );
                }
                else
                {
                    Debug.Log( "Data file not found in deploy!!!!" );
                }
            }
            return _data;
        }
    }

    /// <summary>
    /// Prefers a level file already in the external levels folder and otherwise reads it from the
    /// in-app folder through the WWW route.
    /// </summary>
    public Amf.Amf3Array levelDataByFileName(string name)
    {
        string filePath = System.IO.Path.Combine(LevelFilesList.levelsPathExternal, name);
        if(System.IO.File.Exists(filePath))
        {
            return levelDataByCustomPath(filePath, false);
        }
        filePath = System.IO.Path.Combine(LevelFilesList.levelsPathInAppl, name);
        bool readWWW = true;

        return levelDataByCustomPath(filePath, readWWW);
    }


    public Amf.Amf3Array levelDataByCustomPath( string path, bool readFromWWWW = false )
    {
        // A deploy created with an in-app path forces WWW reads whatever the caller passes.
        readFromWWWW = isReadFromWWW ? isReadFromWWW : readFromWWWW;

        Amf.Amf3Array data = null;
        string code = null;

        data = LgAmfDeployManager.readAmfFile( path, ref code, readFromWWWW );

        if (data != null)
        {
            Debug.Log( string.Format("Trying data file {0}", path) );

        }
        else
        {
            Debug.Log( string.Format("Data file not found in deploy from path: {0}, isReadFromWWW: {1}", path, readFromWWWW) );
        }
        return data;
    }

    public string defLangFile
    {
        get
        {
            return _defLangFile;
        }
    }

    public string langFile
    {
        get
        {
            return _langFile;
        }
    }

    public string needLangUpdate
    {
        get
        {
            return _needLangUpdate;
        }
        set
        {
            _needLangUpdate = value;
        }
    }


    /// <summary>
    /// Tries the chosen language file on the first path, then on the per-version fallback path, and
    /// finally the default language file, caching the first one that loads.
    /// </summary>
    public Amf.Amf3Array langData
    {
        get
        {
            if (_lang == null)
            {
                var dataPath = langPath;

                if (!string.IsNullOrEmpty( dataPath ))
                {
                    string code = null;
                    _lang = LgAmfDeployManager.readAmfFile( langPath, ref code, isReadFromWWW );
                    if (_lang == null && !string.IsNullOrEmpty( deployPathSecond ))
                    {
                        dataPath = deployPathSecond + _langFile;
                        _lang = LgAmfDeployManager.readAmfFile( dataPath, ref code, isReadFromWWW );
                    }
                }

                if (_lang != null)
                {
                    Debug.Log( string.Format("Trying langfile {0}", dataPath) );
                }
                else
                {
                    // Records the version-relative path of the missing language file so it can be
                    // fetched from the server deploy.
                    _needLangUpdate = _version + "/" + _langFile;
                    Debug.Log( string.Format("Lang file not found in deploy, use def lang! Need lang {0} update from server deploy!" , 
                        _needLangUpdate ));
                }

                // If even the default file fails, _lang stays null and the next access tries every
                // path again.
                if (_lang == null)
                {
                    string code2 = null;
                    _lang = LgAmfDeployManager.readAmfFile( defLangPath, ref code2, isReadFromWWW );

                    if (_lang != null)
                    {
                        Debug.Log( string.Format("Trying default langfile {0}", defLangPath) );
                    }
                    else
                    {
                        Debug.Log( string.Format("Default lang file not found in deploy! WTF?") );
                    }

                }

            }
            return _lang;
        }
    }

    /// <summary>
    /// Lets a deploy be tested directly in a condition, where it is true only after full
    /// initialisation.
    /// </summary>
    public static implicit operator bool( DeployData value )
    {
        return value.isInit;
    }

    /// <summary>
    /// Compares versions part by part: [1,4,12] &lt; [1,5,0] stops at the second part and returns 4
    /// &lt; 5, which is true; when the part counts differ, only the counts decide.
    /// </summary>
    public static bool operator <( DeployData c1, DeployData c2)
    {
        int i = 0;
        while ( i < c1.intVer.Count && i < c2.intVer.Count && c1.intVer[i] == c2.intVer[i] )
        {
            ++i;
        }

        i = Math.Min( c1.intVer.Count - 1, i );
        i = Math.Min( c2.intVer.Count - 1, i );

        if (c1.intVer.Count != c2.intVer.Count )
        {
            return c1.intVer.Count < c2.intVer.Count;
        }
        
        return c1.intVer[i] < c2.intVer[i];
    }

    /// <summary>
    /// Defined as the negation of &lt;.
    /// </summary>
    public static bool operator >( DeployData c1, DeployData c2 )
    {
        return !(c1 < c2);
    }
}
}
