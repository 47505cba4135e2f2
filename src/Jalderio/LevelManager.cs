/*
 * Builds a table of levels from game resource info and saved user data, and gives the level whose
 * id matches the active scene a runtime controller on a new GameObject. A load first runs the
 * loading menu's fake loading, then starts an async scene load. Update then polls that operation
 * and builds the controller for the new scene once it is done. Clearing currentLevel lets the
 * CurrentLevel getter build a fresh controller, and a fixed list of scene names lets NextLevel
 * move to the next scene.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Jalderio.UI;

namespace Jalderio
{
	public class LevelManager : MonoBehaviour
	{
		// Singleton instance.
		public static LevelManager instance = null;
		/// <summary>
		/// Set by LoadLevelImpl and cleared by CheckSceneLoading once the async operation is done;
		/// while it is set, LevelComplete does nothing.
		/// </summary>
		public bool IsLoading { get; private set; }
		public AsyncOperation sceneLoadOperation = null;

		public Dictionary<string,Level> levels;
		private Level currentLevel;
		public Level CurrentLevel{
			get{
				if(currentLevel == null){
					InitLevelCtrl ();
				}
				return currentLevel;
			}
		}

		private int levelIndex = -1;
		private static string[] LEVEL_SEQUENCE = new string[]{
			"A1-1",
			"A1-2challenge",
			"A1-Boss",
			"A2-Test"
		};

		void Awake ()
		{
			instance = this;
			InitLevels();
			InitLevelCtrl ();
		}

		void InitLevels(){
            List<LevelInfo> levelInfos = GameResInfo.instance.levelInfos;
			levels = new Dictionary<string, Level>(levelInfos.Capacity);
			levelInfos.ForEach( l=>{
				Level level = new Level();
				level.info = l;
				level.data = UserData.instance.GetLevelData( l.id );
				// Dictionary.Add throws if two level infos share an id.
				levels.Add(l.id, level);
			});
		}

		void InitLevelCtrl(){
			if(currentLevel == null){
				UpdateLevelIndex();
				// Scenes with no matching level id leave currentLevel null, so no controller is
				// created.
				levels.TryGetValue(CurrentSceneName, out currentLevel);
				if(currentLevel!=null){
					string levelId = currentLevel.info.id;
					Debug.LogFormat ("{0}: InitLevel({1})", typeof(LevelManager).Name, levelId );
					GameObject go = new GameObject(levelId + "_LevelController");

					LevelCtrl levelCtrl = go.AddComponent<LevelCtrl>();
					currentLevel.ctrl = levelCtrl;
					levelCtrl.level = currentLevel;
					levelCtrl.levelManager = this;
				}
			}
		}

		void Update ()
		{
			CheckSceneLoading ();
		}
		bool IsSceneLoading ()
		{
			return sceneLoadOperation != null && !sceneLoadOperation.isDone;
		}
		void CheckSceneLoading ()
		{
			if(!IsLoading){
				return;
			}
			// When the load finishes, this is the point where the new scene's controller is built.
			IsLoading = IsSceneLoading ();
			if(!IsLoading){
				InitLevelCtrl ();
			}
		}

		internal void LevelComplete ()
		{
			if(IsLoading){
				return;
			}
			UserData.instance.SaveAsync ();
			currentLevel = null;
		}

		public bool IsCurrentLevelRunning ()
		{
			return currentLevel != null;
		}
		public void CloseCurrentLevel ()
		{
			if (currentLevel != null)
			{
				if (currentLevel.ctrl != null)
				{
					currentLevel.ctrl.Close ();
				}
				currentLevel = null;
			}
		}

		public void Restart ()
		{
			LoadLevel (CurrentSceneName);
		}

		public void LoadLevel (string levelName)
		{
			// The level is closed before the fake loading starts, so IsCurrentLevelRunning is
			// false for the whole load.
			CloseCurrentLevel ();
			UILoadingMenu menu = UIMain.instance.loadingMenu;
			menu.StartFakeLoading ( ()=>{
				this.LoadLevelImpl( levelName );
			});
		}

		public void LoadingText (string loadingText)
		{
			UILoadingMenu menu = UIMain.instance.loadingMenu;
			menu.loadingText.text = loadingText;
		}
		void LoadLevelImpl (string name)
		{
			sceneLoadOperation = SceneManager.LoadSceneAsync( name );
			IsLoading = true;
		}

		bool IsInSequence ()
		{
			return levelIndex != -1;
		}

		void UpdateLevelIndex ()
		{
			Scene currentScene = SceneManager.GetActiveScene ();
			string currentSceneName = currentScene.name;
			// A value of -1 means the scene is not in the sequence; for example, "A1-Boss" gives
			// 2.
			levelIndex = -1;
			for (int i = 0; i < LEVEL_SEQUENCE.Length; i++)
			{
				if (currentSceneName == LEVEL_SEQUENCE[i])
				{
					levelIndex = i;
				}
			}
		}

		bool HasNextLevel ()
		{
			// With four entries, this is true only for indices 0 to 2, so the last scene has no
			// next level.
			return levelIndex >= 0 && levelIndex < LEVEL_SEQUENCE.Length - 1;
		}

		void NextLevel ()
		{
			if (!HasNextLevel ())
			{
				return;
			}
			// The index is advanced before loading; UpdateLevelIndex recomputes it from the active
			// scene when the controller is rebuilt.
			levelIndex++;
			LoadLevel (LEVEL_SEQUENCE [levelIndex]);
		}

		public string CurrentSceneName
		{
			get
			{
				Scene currentScene = SceneManager.GetActiveScene ();
				return currentScene.name;
			}
		}

	}
}
