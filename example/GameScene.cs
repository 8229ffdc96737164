using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Builds the start scene as Unity's scene file would: each object from its view under
    /// Resources/Scene (or a blank one carrying the game component of its name), in an order where
    /// each Awake finds what it needs, GameAwake last.
    /// </summary>
    public static class GameScene
    {
        static readonly string[] order =
        {
            "GameManager", "CameraManager", "CoroutineManager", "VoiceManager", "AdControl", "EffectManager",
            "SpawnPoolManager", "ShareBonusSystemPanelMgr", "CarsModel", "Canvas", "Coins_Flower", "UIRoot",
        };

        public static void Build(bool keyAd = false)
        {
            EngineLoop.Reset();
            var objects = new Dictionary<string, GameObject>();
            foreach (var name in order) objects[name] = Make(name);
            var gameManager = objects["GameManager"].GetComponent<GameManager>();
            gameManager.cameraScene = objects["CameraManager"];

            Resources.Load<GameObject>("Scene/GameAwake").GetComponent<GameAwake>().KeyAd = keyAd;
            Make("GameAwake");
            EngineLoop.Step();
        }

        static GameObject Make(string name)
        {
            var go = Object.Instantiate(Resources.Load<GameObject>("Scene/" + name));
            go.name = name;
            return go;
        }
    }
}
