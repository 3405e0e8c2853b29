/*
 * Checks the orbit, fly and nav-mesh walking camera controllers by sending scripted mouse, wheel
 * and key input through PlayerRun and measuring the resulting poses. Each camera is built
 * inactive, given its components and settings, then activated; RegisterInput is called explicitly
 * so the controller receives input. Orbit and Drag build command arrays that the tests
 * concatenate. The two Near overloads compare floats and vectors within a tolerance. Long "frames"
 * waits let the controllers' smoothing settle before the expected angles and positions are
 * asserted.
 */
using System.Linq;
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TCamera.TCameraFly;
using NordaVan.TCore.TCamera.TCameraNavMeshAgent;
using NordaVan.TCore.TCamera.TCameraOrbit;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Tests
{
    // J13 orbit, J14 fly, J15 walking camera: input reaches the controllers through the InputProcessor.
    // Each camera is composed inactive (as a scene loads it), made main by the CameraManager as it wakes, and given the input
    // (the ToolCamera's part), which no script of the build does yet.
    public class CameraTests
    {
        /// <summary>
        /// presetSettings are inserted after the preset is built but before the camera, so they
        /// apply before the camera reads its init preset on activation. The preset puts the target
        /// at (1,0,2), with distance 4 and elevation 10. In the first test a 192 px horizontal drag
        /// yields 36°, consistent with 360° per 1920 px at this sensitivity.
        /// </summary>
        static string[] Orbit(params string[] presetSettings)
        {
            string[] preset =
            {
                "new Preset CameraOrbitPreset", "add Preset BoxCollider", "set Preset:BoxCollider.size 20,20,20",
                "set Preset:Transform.position 1,0,2", "set Preset:CameraOrbitPreset._fDistance 4", "set Preset:CameraOrbitPreset._fRotateY 10"
            };
            string[] camera =
            {
                "new Cam", "active Cam false", "add Cam Camera", "add Cam CameraOrbit",
                "set Cam:CameraOrbit._cameraOrbitPresetInit @Preset",
                "set Cam:CameraOrbit._cameraInputSensitivityMouse._fRotateX 360",
                "set Cam:CameraOrbit._cameraInputSensitivityMouse._fRotateY 360",
                "active Cam true", "call Cam:CameraOrbit.RegisterInput", "frames 5"
            };
            return preset.Concat(presetSettings).Concat(camera).ToArray();
        }

        // A mouse drag with the left button from (x, y) in steps of (dx, dy) pixels, one frame each.
        static string[] Drag(int x, int y, int dx, int dy, int steps)
        {
            // Presses at the start point, moves step by step with offsets i*dx and i*dy, and
            // releases at the final point. Example: Drag(960, 540, 96, 0, 2) gives down 960 540,
            // move 1056 540, move 1152 540, up 1152 540.
            return new[] { "mouse 0 down " + x + " " + y }
                .Concat(Enumerable.Range(1, steps).Select(i => "move " + (x + i * dx) + " " + (y + i * dy)))
                .Concat(new[] { "mouse 0 up " + (x + steps * dx) + " " + (y + steps * dy) }).ToArray();
        }

        static void Near(float expected, float actual, float tolerance = 0.05f)
        {
            Assert.True(Mathf.Abs(expected - actual) <= tolerance, "expected " + expected + ", got " + actual);
        }

        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
        {
            Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + ", got " + actual);
        }

        [Fact]
        public void OrbitDragTurnsTheCameraAroundItsTargetAndTheWheelZooms()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Orbit());
                // With zoom sensitivity 0.25, one wheel step of 1 takes the distance from 4 to 3,
                // as asserted later.
                run.Run("set Cam:CameraOrbit._cameraInputSensitivityMouse._fZoom 0.25");
                run.Run(Drag(960, 540, 96, 0, 2));
                run.Run("frames 180");

                CameraOrbit orbit = run.Get<CameraOrbit>("Cam");
                Transform cam = orbit.transform;
                Vector3 target = new Vector3(1f, 0f, 2f);
                Near(-36f, orbit.Azimut);
                Near(10f, orbit.Elevation);
                // The camera sits at the target plus the (elevation 10, azimut -36) rotation of
                // (0,0,-4), so it lies the orbit distance behind the target along its view.
                Near(target + Quaternion.Euler(10f, -36f, 0f) * new Vector3(0f, 0f, -4f), cam.position);
                Near((target - cam.position).normalized, cam.forward);

                run.Run("scroll 1", "frames 240");
                Near(3f, orbit.Distance);
                Near(3f, Vector3.Distance(target, cam.position));
            }
        }

        [Fact]
        public void OrbitStaysWithinThePresetsAngleAndDistanceLimits()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // Azimut is clamped to ±30. A 640 px drag would turn 120° and stops at -30; a 1280
                // px drag back stops at +30. The elevation limits (80, -20) and distance limits
                // (5.5, 1.5) are values this script leaves at their defaults.
                run.Run(Orbit("set Preset:CameraOrbitPreset._bRotateXClamp true", "set Preset:CameraOrbitPreset._fRotateXLeft -30",
                    "set Preset:CameraOrbitPreset._fRotateXRight 30"));
                CameraOrbit orbit = run.Get<CameraOrbit>("Cam");

                run.Run(Drag(960, 540, 160, 0, 4));
                run.Run("frames 120");
                Near(-30f, orbit.Azimut);
                run.Run(Drag(960, 540, -160, 0, 8));
                run.Run("frames 120");
                Near(30f, orbit.Azimut);

                run.Run(Drag(960, 90, 0, 90, 10));
                run.Run("frames 180");
                Near(80f, orbit.Elevation);
                run.Run(Drag(960, 990, 0, -90, 10));
                run.Run("frames 180");
                Near(-20f, orbit.Elevation);

                // Two outward wheel steps, 30 frames apart, still end at the 5.5 limit.
                run.Run("scroll -1", "frames 30", "scroll -1", "frames 240");
                Near(5.5f, orbit.Distance);
                run.Run("scroll 1", "frames 240");
                Near(1.5f, orbit.Distance);
            }
        }

        [Fact]
        public void FlyCameraMovesForwardSidewaysAndUpWithTheKeys()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // A high maximum speed lets a 10-frame key press carry the camera several units.
                // The following 120 frames let it come to rest before positions are read.
                run.Run("new Cam", "active Cam false", "add Cam Camera", "add Cam CameraFly", "set Cam:Transform.position 0,1,0",
                    "set Cam:CameraFly._cameraSmoothingCurrent._fMaxSpeedTarget 100",
                    "active Cam true", "call Cam:CameraFly.RegisterInput", "frames 2");
                Transform cam = run.Get<CameraFly>("Cam").transform;

                run.Run("key W down", "frames 10", "key W up", "frames 120");
                Vector3 afterW = cam.position;
                Assert.True(afterW.z > 5f, "forward: " + afterW);
                // W moves only along z; the height stays 1.
                Near(new Vector3(0f, 1f, afterW.z), afterW);

                // D moves along x without disturbing z or height.
                run.Run("key D down", "frames 10", "key D up", "frames 120");
                Assert.True(cam.position.x > 5f, "right: " + cam.position);
                Near(new Vector3(cam.position.x, 1f, afterW.z), cam.position);

                run.Run("key E down", "frames 10", "key E up", "frames 120");
                Assert.True(cam.position.y > 6f, "up: " + cam.position);
            }
        }

        // A fly camera keeps the direction it faces in the scene, and turns to a point it is told to look at.
        [Fact]
        public void FlyCameraKeepsItsSceneDirectionAndTurnsToThePointToLookAt()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // A yaw of 90 makes the camera face +x, and activation must keep that orientation.
                run.Run("new Cam", "active Cam false", "add Cam Camera", "add Cam CameraFly", "set Cam:Transform.position 0,1,0",
                    "set Cam:Transform.eulerAngles 0,90,0", "active Cam true", "frames 5");
                Transform cam = run.Get<CameraFly>("Cam").transform;
                Near(Vector3.right, cam.forward);

                // From (0,1,0), looking at (0,1,-5) means facing -z. Only the rotation changes;
                // the position stays put.
                run.Run("call Cam:CameraFly.SetLookAt 0,1,-5 null", "frames 5");
                Near(Vector3.back, cam.forward);
                Near(new Vector3(0f, 1f, 0f), cam.position);
            }
        }

        // A controller composed disabled registers but leaves the main slot to the first enabled one.
        [Fact]
        public void OnlyAnEnabledControllerBecomesTheMainCamera()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // The fly controller is disabled before its object activates. Both controllers
                // register (count 2), but the enabled orbit becomes main, and only the main
                // controller's Camera is enabled.
                run.Run("new Fly", "active Fly false", "add Fly Camera", "add Fly CameraFly", "set Fly:CameraFly.enabled false", "active Fly true",
                    "new Orbit", "active Orbit false", "add Orbit Camera", "add Orbit CameraOrbit", "active Orbit true", "frames 2");
                Assert.Equal(2, CameraManager.Instance.CameraControllers.Count);
                Assert.Same(run.Get<CameraOrbit>("Orbit"), CameraManager.MainCameraController);
                Assert.Equal((false, true), (run.Get<Camera>("Fly").enabled, run.Get<Camera>("Orbit").enabled));
            }
        }

        static readonly string[] Walker =
        {
            "new Walker NavMeshAgent", "new Walker/Cam", "active Walker/Cam false", "add Walker/Cam Camera",
            "add Walker/Cam NavMeshAgentController", "set Walker/Cam:NavMeshAgentController._navMeshAgent @Walker",
            "active Walker/Cam true",
            "call Walker/Cam:NavMeshAgentController.RegisterInput", "frames 2"
        };

        [Fact]
        public void WalkingCameraReachesTheDestinationSetOnIt()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Walker);
                // The destination (6,0,8) is 10 units from the origin. After 60 frames the agent
                // has a path and is partway, between 0.5 and 9 from the origin.
                run.Run("call Walker/Cam:NavMeshAgentController.SetDestination 6,0,8 null", "frames 60");
                NavMeshAgent agent = run.Get<NavMeshAgent>("Walker");
                Assert.True(agent.hasPath);
                Assert.InRange(agent.transform.position.magnitude, 0.5f, 9f);

                // After 240 more frames, both the agent and the controller's Position are at the
                // destination and the path is cleared.
                run.Run("frames 240");
                Near(new Vector3(6f, 0f, 8f), agent.transform.position, 0.01f);
                Near(new Vector3(6f, 0f, 8f), run.Get<NavMeshAgentController>("Walker/Cam").Position, 0.01f);
                Assert.False(agent.hasPath);
            }
        }

        [Fact]
        public void WalkingStopsWhenTheUserDragsTheView()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Walker);
                // The destination is 20 away. The drag arrives after 60 frames of walking, and
                // from then on the agent stays where it stopped, with no path.
                run.Run("call Walker/Cam:NavMeshAgentController.SetDestination 0,0,20 null", "frames 60");
                run.Run(Drag(960, 540, 40, 0, 2));
                NavMeshAgent agent = run.Get<NavMeshAgent>("Walker");
                float stoppedAt = agent.transform.position.z;

                run.Run("frames 120");
                Assert.False(agent.hasPath);
                Assert.InRange(stoppedAt, 0.5f, 10f);
                Near(stoppedAt, agent.transform.position.z, 0.01f);
            }
        }
    }
}
