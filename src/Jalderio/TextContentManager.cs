/*
 * Spawns the story and tip books for the current scene. At load, Initialize groups every story and
 * tip entry from GameResInfo by scene name and registers InitImpl with GameMain, which adds a
 * TextContentManager to each named placement object that lacks one and sets its type. Each manager
 * then, in Start, takes its child transforms as spawn points and instantiates one TextContent per
 * scene entry at the matching point, filling in data and type before the book's own Start runs.
 * The last manager of each kind to find data for its scene is kept in a static field.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

namespace Jalderio
{
    public class TextContentManager : MonoBehaviour
    {
        public const string PF_NAME = "JalderioBook";

        public const string PL_STORYLINE_MANAGER_NAME = "PL_StoryLineManager";
        public const string PL_GAMETIPS_MANAGER_NAME = "PL_GameTipsManager";

        /// <summary>
        /// InitImpl casts each index to TextContentData.Type, so the position of a name in this
        /// array decides the type its manager receives.
        /// </summary>
        public static string[] PL_NAMES = new string[]
        {
            PL_STORYLINE_MANAGER_NAME, PL_GAMETIPS_MANAGER_NAME
        };

        #region Data
        /// <summary>
        /// Scene name to that scene's entries, filled once by Initialize and shared by all
        /// managers.
        /// </summary>
        public static Dictionary<string, List<TextContentData>> storyLineDataDic;
        public static Dictionary<string, List<TextContentData>> gameTipsDataDic;
        #endregion

        [Header("TextType")]
        public TextContentData.Type type;

        [Header("TextObjectPrefab")]
        public TextContent pfTextObject;

        [Header("ObjectInitPos")]
        List<Transform> initPos;

        List<TextContent> textContents;

        /// <summary>
        /// Runs once when the game loads, so both dictionaries are built before any manager's Start
        /// looks up its scene.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        static void Initialize()
        {
            GameMain.initActions.Add(InitImpl);

            storyLineDataDic = new Dictionary<string, List<TextContentData>>();
            gameTipsDataDic = new Dictionary<string, List<TextContentData>>();
            SaveTextContentsDataDic(GameResInfo.instance.storyLineData, storyLineDataDic);
            SaveTextContentsDataDic(GameResInfo.instance.gameTipsData, gameTipsDataDic);
        }

        /// <summary>
        /// Adds a manager only to placement objects found in plObjectsDIC that do not already have
        /// one, so a repeated call creates no duplicates.
        /// </summary>
        static void InitImpl()
        {
            for (int i = 0; i < PL_NAMES.Length; i++)
            {
                GameObject plManager = null;
                if (GameMain.instance.plObjectsDIC.TryGetValue(PL_NAMES[i], out plManager))
                {
                    TextContentData.Type t = (TextContentData.Type)i;
                    if (plManager.GetComponent<TextContentManager>() == null)
                    {
                        var manager = plManager.AddComponent<TextContentManager>();
                        manager.type = t;
                    }
                }
            }
        }

        /// <summary>
        /// Groups entries by scene while keeping their list order; entries with scenes A, B, A give
        /// A holding the first and third and B the second, and that order later maps each entry to
        /// a spawn point.
        /// </summary>
        static void SaveTextContentsDataDic(List<TextContentData> data, Dictionary<string, List<TextContentData>> dictionary)
        {
            for (int i = 0; i < data.Count; ++i)
            {
                string scene = data[i].scene;
                List<TextContentData> combinedData = null;
                if (!dictionary.TryGetValue(scene, out combinedData))
                {
                    combinedData = new List<TextContentData>();
                    dictionary.Add(scene, combinedData);
                }
                combinedData.Add(data[i]);
            }
        }

        /// <summary>
        /// The prefab is loaded from Resources only when none is assigned in the inspector.
        /// </summary>
        void Start()
        {
            if (pfTextObject == null)
            {
                pfTextObject = Resources.Load<TextContent>(PF_NAME);
            }

            // Spawn points are gathered before Init, because Init maps the i-th entry of the scene
            // to the i-th child.
            initPos = new List<Transform>(transform.childCount);
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i) != null)
                {
                    initPos.Add(transform.GetChild(i));
                }
            }            

            Init();            
        }

        void Init()
        {
            List<TextContentData> dataList = null;

            string scene = SceneManager.GetActiveScene().name;

            // A story manager in a scene whose name contains "Boss" keeps its books but
            // deactivates its own object.
            if (type == TextContentData.Type.StoryLine)
            {
                if (storyLineDataDic.ContainsKey(scene))
                {
                    // data Content
                    dataList = storyLineDataDic[scene];

                    // Check is BossLevel
                    int bossSign = scene.IndexOf("Boss");
                    if (bossSign > -1)
                        gameObject.SetActive(false);

                    // Hook up manager when stage first loaded.
                    TextContentManager.storyInstance = this;
                }

            }
            else if(type == TextContentData.Type.GameTips)
            {
                // A tips manager with data for its scene deactivates its object straight after
                // registering, so its books begin inactive.
                if (gameTipsDataDic.ContainsKey(scene))
                {
                    // data Content
                    dataList = gameTipsDataDic[scene];

                    // Hook up manager when stage first loaded.
                    TextContentManager.Tipsinstance = this;

                    gameObject.SetActive(false);
                }
                    
            }

            // An active scene with no entries leaves dataList null and spawns nothing.
            if (dataList != null)
            {
                textContents = new List<TextContent>(dataList.Count);
                for (int i = 0; i < dataList.Count; ++i)
                {
                    // Entries beyond the number of spawn points are skipped; since skipping starts
                    // only past the last point, textContents[i] still matches dataList[i].
                    if(i < initPos.Count)
                    {
                        // init by pos
                        textContents.Add(Instantiate(pfTextObject, initPos[i].position, Quaternion.identity));
                        // Data and type are set here, after Instantiate and before the new book's
                        // Start reads them.
                        textContents[i].data = dataList[i];
                        textContents[i].name = "TextItem_" + i;
                        textContents[i].type = type;
                        // Setting the parent after positioning keeps the world position the book
                        // was spawned at.
                        textContents[i].transform.parent = initPos[i];
                    }                    
                }
            }
        }

        public static TextContentManager Tipsinstance;
        public static TextContentManager storyInstance;

    }
}
