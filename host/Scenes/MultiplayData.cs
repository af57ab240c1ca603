// Game data the Multiplay scene and its prefabs hold, in the plainest working form: the network avatar and the
// level effects (registered with the Photon stand-in by the names the scripts pass), the attack and jump
// particles, map stages and themes, and the clips. Planes, obstacles and scenery are MainData's.
using System;
using System.Linq;
using UnityEngine;
using QuasaBex;

namespace Host
{
    /// <summary>
    /// Builds the avatar, effect and map prefabs once and hands them to the scene's managers
    /// through the two Fill methods.
    /// </summary>
    public class MultiplayData
    {
        static MultiplayData made;
        /// <summary>
        /// ??= runs the constructor only on the first call; later calls return the same object.
        /// </summary>
        public static MultiplayData Get() => made ??= new MultiplayData();   // prefabs never go: one set serves every load

        /// <summary>
        /// These fields are readonly and set once in the constructor, so every Fill hands out the
        /// same prefab references.
        /// </summary>
        public readonly GameObject Avatar, WasAttacked, WasDefensed, OffensiveSuccess, OffensiveFail, InitialTheme1, InitialTheme2;
        public readonly GameObject[] Stages, Themes;
        /// <summary>
        /// Field initializers run before the constructor body, so this clip exists before any other
        /// member is built.
        /// </summary>
        public readonly AnimationClip ScreenEffect = SceneKit.Clip("Screen Effect", 0.5f);

        MultiplayData()
        {
            var main = MainData.Get();
            // "Parent Network Player" (moves, synced; its trigger box is tagged Player for the first plane) with the
            // character "Network Player" (NetworkPlayerController's object; level effects go under it).
            Avatar = SceneKit.Prefab("Parent Network Player", typeof(PhotonView), typeof(PhotonTransformView), typeof(Rigidbody), typeof(BoxCollider), typeof(NetworkPlayerCollider));
            Avatar.tag = "Player";
            Avatar.GetComponent<Rigidbody>().isKinematic = true;
            Avatar.GetComponent<BoxCollider>().isTrigger = true;
            var body = SceneKit.Make("Network Player", Avatar.transform, typeof(PhotonView), typeof(MeshFilter), typeof(MeshRenderer), typeof(Animator), typeof(NetworkPlayerController));
            // The character sits 0.25 above the parent's origin at half scale.
            body.transform.localPosition = new Vector3(0, 0.25f, 0);
            body.transform.localScale = Vector3.one * 0.5f;
            var npc = body.GetComponent<NetworkPlayerController>();
            var npcol = Avatar.GetComponent<NetworkPlayerCollider>();
            // The controller, the collider and the two objects point at each other, so each script
            // can reach the other half.
            npc.networkPlayerCollider = npcol; npc.parentPlayer = Avatar; npcol.networkPlayer = body;
            // Alpha 0.3 makes the material see-through.
            npcol.transparencyMaterial = new Material { name = "Transparency", color = new Color(1, 1, 1, 0.3f) };
            npc.playerAnimator = body.GetComponent<Animator>();
            npc.jumpAnimation = SceneKit.Clip("Jump", 0.2f); npc.buttonChangeAnimation = SceneKit.Clip("Button Change", 0.5f);
            npc.winAnimation = SceneKit.Clip("Win", 0.5f); npc.loseAnimation = SceneKit.Clip("Lose", 0.5f);
            // The same four clips are kept both in the controller's fields and in the animator's
            // list.
            npc.playerAnimator.clips.AddRange(new[] { npc.jumpAnimation, npc.buttonChangeAnimation, npc.winAnimation, npc.loseAnimation });
            npc.charChat = SceneKit.Make("Chat", Avatar.transform);
            // Each tuple pairs a NetworkPlayerController field name with the child's object name.
            // GetField returns null for a missing or non-public field, so renaming one of those
            // fields makes this line throw when the data is first built.
            foreach (var (f, n) in new[] { ("chatChange", "Change"), ("chatGoBack", "Go Back"), ("chatFail", "Fail") })
                typeof(NetworkPlayerController).GetField(f).SetValue(npc, SceneKit.Make(n, npc.charChat.transform));
            // Deactivated after its children are made, so all three chat objects start hidden with
            // it.
            npc.charChat.SetActive(false);
            // The jump-failed effect is an inactive child of the avatar, not a separate prefab.
            npc.networkJumpFailedPrefab = SceneKit.Make("Jump Failed Particle", Avatar.transform, typeof(ParticleSystem));
            npc.networkJumpFailedPrefab.SetActive(false);
            npc.backstepParticlePrefab = main.BackstepParticle; npc.buttonChangeParticlePrefab = main.ChangeParticle;
            SceneKit.Fill(Avatar);
            PhotonNetwork.RegisterPrefab("Parent Network Player", Avatar);
            // Level 2, 5, 8 and 10 effects: lv 8, for example, is registered as "Character effect
            // by level/Level 8", and its object is named "Level 8 Effect".
            foreach (var lv in new[] { 2, 5, 8, 10 })
                PhotonNetwork.RegisterPrefab("Character effect by level/Level " + lv, SceneKit.Prefab("Level " + lv + " Effect", typeof(PhotonView), typeof(ParticleSystem), typeof(NetworkCharacterParticle)));

            GameObject P(string name) => SceneKit.Prefab(name, typeof(ParticleSystem));
            WasAttacked = P("Was Attacked Particle"); WasDefensed = P("Was Defensed Particle");
            OffensiveSuccess = P("Offensive Success Particle"); OffensiveFail = P("Offensive Fail Particle");
            // Stages and Themes follow this order, so index 0 is Normal, 1 Zigzag and 2 FourColor;
            // Fill(NetworkGameManager) relies on those indices.
            string[] maps = { "Normal", "Zigzag", "FourColor" };
            Stages = maps.Select(m => SceneKit.Prefab(m + " Stage")).ToArray();
            Themes = maps.Select(m => SceneKit.Prefab(m + " Play Theme")).ToArray();
            InitialTheme1 = SceneKit.Prefab("Random Match Theme"); InitialTheme2 = SceneKit.Prefab("With Friend Theme");
        }

        // The scene's NetworkGameManager tuning: short courses (obstacles from plane 10), rewards after the match.
        public void Fill(NetworkGameManager g)
        {
            g.afterAdsPercentage = new NetworkGameManager.AfterAdsPercentage { coin = 0.3f, dice = 0.2f, goldDice = 0.1f, point = 0.3f, rainbowDiamond = 1f };
            g.rewardItemAmount = new NetworkGameManager.RewardItemAmount { coinAmount = 100, diceAmount = 1, goldDiceAmount = 1, pointAmount = 100, rainbowDiamondAmount = 1 };
            // readyCount 3 matches the scene's ready counter, which has Count 1 to Count 3 plus
            // Go; mapAmount 3 matches the three round notices and the three maps.
            g.readyCount = 3; g.mapAmount = 3; g.maxEnvironment = 3; g.failedTime = 2f; g.planeDistance = 1f;
            g.mapPrefabs = new NetworkGameManager.MapPrefabs { normal = Stages[0], zigzag = Stages[1], fourColor = Stages[2] };
            // The three map settings differ only in color and theme.
            g.normalMap = new NetworkGameManager.Normal { mapColor = new Color(0.3f, 0.4f, 0.9f), mapTheme = Themes[0], maxPlaneAmount = 15, obstacleAmount = 2, minPlaneNumber = 3, maxPlaneNumber = 6 };
            g.zigzagMap = new NetworkGameManager.Zigzag { mapColor = new Color(0.9f, 0.8f, 0.4f), mapTheme = Themes[1], maxPlaneAmount = 15, obstacleAmount = 2, minPlaneNumber = 3, maxPlaneNumber = 6 };
            g.fourColorMap = new NetworkGameManager.FourColor { mapColor = new Color(0.8f, 0.4f, 0.8f), mapTheme = Themes[2], maxPlaneAmount = 15, obstacleAmount = 2, minPlaneNumber = 3, maxPlaneNumber = 6 };
            // The players start 3 apart on z, at -1.5 and +1.5, with the same x and height.
            g.player1Pos = new Vector3(-2, 0.5f, 1.5f); g.player2Pos = new Vector3(-2, 0.5f, -1.5f);
            g.wasAttackedParticle = WasAttacked; g.wasDefensedParticle = WasDefensed; g.offensiveSuccessParticle = OffensiveSuccess; g.offensiveFailParticle = OffensiveFail;
        }

        public void Fill(NetworkEnvironmentManager e)
        {
            var m = MainData.Get();
            // Copies the three per-map prefabs field by field from the single-player type into the
            // network type, once for each of the three scenery sets.
            NetworkEnvironmentManager.EnvironmentPrefabs Set(EnvironmentManager.EnvironmentPrefabs p) => new NetworkEnvironmentManager.EnvironmentPrefabs { normal = p.normal, zigzag = p.zigzag, fourColor = p.fourColor };
            e.environmentPrefabs = Set(m.Scenery); e.backgroundEnvironment = Set(m.Background); e.secondBgEnvironment = Set(m.SecondBackground);
        }
    }
}
