/*
 * Tests player movement and camera components: dragging, click-to-run, surface following,
 * returning fallen objects and players, camera collision, orbit and zoom handlers, rotation
 * limits, trigger-driven camera switching, target following, cursor tilt with hit shake,
 * obstacle-avoidance zones and the hammer camera effect. Each test builds objects through Build,
 * drives mouse, keys, axes and time through the statically imported Host methods, and checks
 * positions, flags or lens values. Zone and Mover make trigger volumes and tagged rigidbody
 * bodies, and Hit stages a forge hammer striking a nail so the game's camera events fire. Two
 * tests loop over a pair of component types that must meet the same expectations.
 */
using System;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.AI;
using VCam = Cinemachine.CinemachineVirtualCamera;
using Xunit;
using static UnityEngine.Host;
using static UnityEngine.KeyCode;

public class PlayerCameraTests : World
{
    /// <summary>
    /// Allows .01 of distance to absorb float drift and prints the actual position on failure.
    /// </summary>
    static void Near(Vector3 e, Vector3 a) => Assert.True(Vector3.Distance(e, a) < .01f, $"{a}");

    /// <summary>
    /// A Body whose BoxCollider becomes a trigger, so movers pass through it and raise enter
    /// events.
    /// </summary>
    static GameObject Zone(Vector3 p, int layer, params Type[] c)
    {
        GameObject g = Body("Zone", p, layer, c);
        g.GetComponent<BoxCollider>().isTrigger = true;
        return g;
    }

    /// <summary>
    /// Puts a Rigidbody first among the components and sets the tag, "Player" by default, so zones
    /// that filter by tag can tell movers apart.
    /// </summary>
    static Transform Mover(Vector3 p, string tag = "Player", params Type[] c)
    {
        Transform t = Body(tag, p, 0, c.Prepend(typeof(Rigidbody)).ToArray()).transform;
        t.tag = tag;
        return t;
    }

    // A forge hammer hits a nail: the game raises its camera events.
    static void Hit()
    {
        Transform n = null;
        Build(() =>
        {
            Make<Camera>().tag = "MainCamera";
            Zone(default, 0, typeof(Rigidbody), typeof(Animator), typeof(ForgeHammerHandler));
            n = Make<MoveOnClick>(V(0, 0, 9), typeof(BoxCollider), typeof(SkinnedMeshRenderer)).Set("amountOfHits", 3).transform;
        });
        // The button goes down and up before the nail is moved under the hammer at the origin, so
        // the strike counts as released; with three hits needed, one strike does not finish the
        // nail.
        Press(Mouse0); Frame(); Release(Mouse0);
        n.position = default; Frame();
    }

    /// <summary>
    /// Expects the box to follow the mouse at its grab depth of 10, landing at (0,0,10) when the
    /// mouse reaches the centre. After release it must stay there however the mouse moves.
    /// </summary>
    [Fact] // J38
    public void DragKeepsTheGrabDistance()
    {
        Transform box = null;
        Build(() => { Make<DragObjects>().Set("mainCamera", Make<Camera>()); (box = Body("Box", V(5.4848f, 0, 10), 0).transform).tag = "Draggable"; });
        Mouse(1500, 540); Press(Mouse0); Frame(); // grabbed away from the centre
        Mouse(960, 540); Frame();
        Near(V(0, 0, 10), box.position);
        Release(Mouse0); Frame(); Mouse(1500, 540); Frame();
        Near(V(0, 0, 10), box.position);
    }

    /// <summary>
    /// Two right clicks 0.4 seconds apart must not move the player. A third click right after the
    /// second counts as a double click and runs the player to (5,0,0), the ground point under the
    /// screen centre for a camera 10 above x 5 looking down.
    /// </summary>
    [Fact] // J39
    public void DoubleRightClickRunsToThePoint()
    {
        Animator a = null;
        Build(() =>
        {
            Body("G", V(0, -.5f, 0), 0).transform.localScale = V(50, 1, 50);
            Camera c = Make<Camera>(V(5, 10, 0));
            c.transform.rotation = Quaternion.Euler(90, 0, 0);
            a = Make<PointAndClickMovement>(default, typeof(NavMeshAgent), typeof(Animator)).Set("playerCamera", c).GetComponent<Animator>();
        });
        Mouse(960, 540);
        Tap(Mouse1); Run(.4f); Tap(Mouse1);
        Assert.Equal(0, a.transform.position.x);
        Tap(Mouse1);
        // While moving, IsRunning is on and IsNerding off; on arrival the two swap.
        Assert.Equal((true, false), (a.GetBool("IsRunning"), a.GetBool("IsNerding")));
        Run(2);
        Near(V(5, 0, 0), a.transform.position);
        Assert.Equal((false, true), (a.GetBool("IsRunning"), a.GetBool("IsNerding")));
        // With the ground collider gone, the double click has no point to aim at, so the player
        // stays put.
        UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<BoxCollider>()); // nothing under the mouse
        Tap(Mouse1); Tap(Mouse1); Run(1);
        Near(V(5, 0, 0), a.transform.position);
    }

    /// <summary>
    /// The value 8 is 1 &lt;&lt; 3, the mask bit of layer 3 where the ground lies, so the roof on
    /// layer 0 between follower and ground is skipped. The follower must sit .1 above the ground's
    /// top, then .6 once the ground rises by .5.
    /// </summary>
    [Fact] // J40
    public void SurfaceFollowerStays01Above()
    {
        Transform f = null, g = null;
        Build(() => { g = Body("Ground", V(0, -.5f, 0), 3).transform; Body("Roof", V(0, 3, 0), 0); f = Make<SurfaceFollower>(V(0, 5, 0)).Set("surfaceLayerName", 8).transform; });
        Frame();
        Assert.Equal(.1f, f.position.y, 4);
        g.position = default; Frame();
        Assert.Equal(.6f, f.position.y, 4);
    }

    /// <summary>
    /// Positions x 0 to 5 are recorded one second apart, so four seconds before the last one is x
    /// 2. targetLayer 8 is the bit for layer 3, so the crate inside the returner's scaled volume is
    /// put 5 above that spot at (2,5,0), while the body at x 8 lies outside and stays at -10.
    /// </summary>
    [Fact] // J41
    public void FallZoneReturnsToThePlace4SecondsAgo()
    {
        PlayerPositionHistory h = null;
        Transform crate = null, far = null;
        Build(() => { h = Make<PlayerPositionHistory>(); Make<ObjectReturner>(V(0, -10, 0)).Set("targetLayer", 8).transform.localScale = V(10, 1, 10); });
        for (int x = 0; x < 6; x++) { h.transform.position = V(x, 0, 0); Run(1); }
        Assert.Equal(V(2, 0, 0), h.Position4SecondsAgo);
        Build(() => { crate = Body("Crate", V(3, -10, 0), 3).transform; far = Body("Out", V(8, -10, 0), 3).transform; });
        Frames(2);
        Assert.Equal((V(2, 5, 0), -10f), (crate.position, far.position.y));
    }

    /// <summary>
    /// Expects the player entering the catcher to make the camera drop its look target, switch off
    /// its effect handler and glide 2 down. The player is then returned, falling and kinematic, to
    /// where it stood, and a second later the target is restored and physics resumes.
    /// </summary>
    [Fact] // J42
    public void CatcherStopsGlidesAndReturns()
    {
        Transform p = null, track = null;
        VCam vc = null;
        Behaviour fx = null;
        Build(() =>
        {
            Zone(V(20, 0, 0), 0, typeof(PlayerCatcher));
            p = Mover(V(3, 0, 0), "Player", typeof(Animator), typeof(PlayerPositionHistory), typeof(PlayerReturnerNEW));
            p.GetComponent<PlayerReturnerNEW>().playerPositionHistory = p.GetComponent<PlayerPositionHistory>();
            vc = Make<VCam>(default, typeof(CameraStopper), typeof(CameraGlider), typeof(CameraEffectHandlerNEW));
            vc.LookAt = track = Make("Track").transform;
            vc.GetComponent<CameraStopper>().virtualCamera = vc;
            vc.GetComponent<CameraGlider>().Curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            fx = vc.GetComponent<CameraEffectHandlerNEW>().Set("virtualCamera", vc);
        });
        // A second of standing at x 3 lets the history record that spot before the player enters
        // the catcher at x 20.
        Run(1.1f);
        p.position = V(20, 0, 0); Frame();
        Assert.Equal((null, false), (vc.LookAt, fx.enabled));
        Run(1.1f);
        // After 1.1 seconds the camera is at y -2 and the handler is back on, while the player is
        // still at x 20.
        Assert.Equal((-2, true, 20f), (Math.Round(vc.transform.position.y, 1), fx.enabled, p.position.x));
        Run(1);
        var rb = p.GetComponent<Rigidbody>();
        Assert.Equal((V(3, 0, 0), true, true, null), (p.position, p.GetComponent<Animator>().GetBool("isFalling"), rb.isKinematic, vc.LookAt));
        Run(1);
        Assert.Equal((track, false), (vc.LookAt, rb.isKinematic));
    }

    /// <summary>
    /// MoovePlayerUp keeps y at 2 until 2 seconds have passed, then puts it 15 higher at 17, with x
    /// and z unchanged.
    /// </summary>
    [Fact] // J43
    public void ArmatureLifts15After2Seconds()
    {
        PlayerReturnerARMATURE r = null;
        Build(() => r = Make<PlayerReturnerARMATURE>(V(1, 2, 3)));
        r.StartCoroutine(r.MoovePlayerUp());
        Run(1.98f);
        float y = r.transform.position.y;
        Run(.04f);
        Assert.Equal((2f, V(1, 17, 3)), (y, r.transform.position));
    }

    /// <summary>
    /// For both handler types, the camera at z -10 with the wall between it and the target must end
    /// at -8, and a handler with no target disables itself. Once the wall is deactivated, the
    /// camera returns to -10.
    /// </summary>
    [Fact] // J44
    public void CollisionHandlersPullCameraBeforeObstacle()
    {
        foreach (Type t in new[] { typeof(CameraCollisionHandler), typeof(CameraCollisionHandler2) })
        {
            GameObject wall = null, cam = null, lost = null;
            Build(() =>
            {
                (wall = Body("Wall", V(0, 0, -9.5f), 3)).transform.localScale = V(4, 4, 2);
                (cam = Make("Cam", V(0, 0, -10), t)).GetComponent(t).Set("target", Make("T").transform).Set("obstacleLayer", 8);
                lost = Make("Lost", default, t);
            });
            Run(3);
            Assert.Equal((-8, false), (Math.Round(cam.transform.position.z, 2), ((Behaviour)lost.GetComponent(t)).enabled));
            wall.SetActive(false); Run(3);
            Assert.Equal(-10, cam.transform.position.z, 2);
        }
    }

    /// <summary>
    /// One frame of Mouse X at 1 turns the yaw by 6.5 degrees, and holding Space doubles the
    /// distance from 17 to 34 until release. A scroll of .1 takes 17 to 16.8, distance is clamped
    /// between 10 and 50, and a zero scroll keeps 10.
    /// </summary>
    [Fact] // J45
    public void EffectHandlerOrbitsKeysAndZoom()
    {
        CameraEffectHandler h = null;
        Build(() =>
        {
            var v = Make<VCam>(default, typeof(CinemachineFramingTransposer), typeof(CameraEffectHandler));
            v.LookAt = Make("T").transform;
            h = v.GetComponent<CameraEffectHandler>().Set("_keyCodes", new[] { Space, LeftShift }).Set("virtualCamera", v);
        });
        var ft = h.GetComponent<CinemachineFramingTransposer>();
        float D(Action a) { a(); Frame(); return ft.m_CameraDistance; }
        float Scroll(float s) => D(() => Axis("Mouse ScrollWheel", s));
        Axis("Mouse X", 1); Frame(); Axis("Mouse X", 0);
        Assert.Equal(6.5f, h.transform.eulerAngles.y, 3);
        Assert.Equal((34f, 17f), (D(() => Press(Space)), D(() => Release(Space))));
        Assert.Equal((16.8, 50f, 10f, 10f), (Math.Round(Scroll(.1f), 4), Scroll(-100), Scroll(100), Scroll(0)));
        // Holding Space and LeftShift, then releasing LeftShift, leaves the distance at 17.
        Press(Space); Press(LeftShift); Frame();
        Assert.Equal(17, D(() => Release(LeftShift)));
        // Without a LookAt target, neither Mouse X nor LeftShift may change the yaw of 6.5 or the
        // distance of 17.
        h.virtualCamera.LookAt = null;
        Axis("Mouse X", 1);
        Assert.Equal((17f, 6.5), (D(() => Press(LeftShift)), Math.Round(h.transform.eulerAngles.y, 3)));
    }

    /// <summary>
    /// Mouse X of 18 in one frame orbits the camera 90 degrees around the pivot, from (0,0,-10) to
    /// (-10,0,0). Following T at (1,0,0) for 3 seconds then puts it at (-9,5,0) facing yaw 90. A
    /// scroll of .1 sets the dolly path position to .2, and a scroll of 1 stops it at 1.
    /// </summary>
    [Fact] // J46
    public void EffectHandlerNewOrbitsFollowsZooms()
    {
        CameraEffectHandlerNEW c = null;
        CinemachineTrackedDolly d = null;
        Build(() => (c = Make<CameraEffectHandlerNEW>(V(0, 0, -10))).Set("pivotPoint", Make("P").transform)
            .virtualCamera = (d = Make<CinemachineTrackedDolly>(default, typeof(VCam))).GetComponent<VCam>());
        Axis("Mouse X", 18); Frame(); Axis("Mouse X", 0);
        Near(V(-10, 0, 0), c.transform.position);
        c.followTarget = Make("T", V(1, 0, 0)).transform;
        Run(3);
        Near(V(-9, 5, 0), c.transform.position); // the offset turned with the orbit
        Assert.Equal(90, c.transform.eulerAngles.y, 1);
        float Z(float s) { Axis("Mouse ScrollWheel", s); Frame(); return d.m_PathPosition; }
        Assert.Equal((.2, 1f), (Math.Round(Z(.1f), 4), Z(1)));
    }

    /// <summary>
    /// For both types, a player at (1,0,10) lies within the limit, so the camera faces (.1,0,1)
    /// normalised. At (10,0,10), 45 degrees off, the turn stops at 10 degrees.
    /// </summary>
    [Fact] // J47
    public void RotatersLookWithinMaxAngle()
    {
        foreach (Type t in new[] { typeof(CameraRotater), typeof(LimitCameraRotation) })
        {
            Transform p = null, v = null;
            Build(() =>
            {
                v = Make<VCam>().transform;
                Make("R", default, t).GetComponent(t).Set("virtualCamera", v.GetComponent<VCam>()).Set("player", p = Make("P", V(1, 0, 10)).transform);
            });
            Frame();
            Near(V(.1f, 0, 1).normalized, v.forward);
            p.position = V(10, 0, 10); Frame();
            Assert.Equal(10, Quaternion.Angle(Quaternion.identity, v.rotation), 2);
        }
    }

    /// <summary>
    /// Camera 0 starts inactive. An untagged mover in the zone leaves every camera as it was, while
    /// the Player activates the first and deactivates the rest.
    /// </summary>
    [Fact] // J48
    public void SwitcherNewActivatesTheFirst()
    {
        GameObject[] cams = null;
        Transform p = null, o = null;
        Build(() =>
        {
            cams = new[] { 0, 1, 2 }.Select(i => Make("Cam", default, typeof(VCam))).ToArray();
            cams[0].SetActive(false);
            Zone(V(9, 0, 0), 0, typeof(CameraSwitcherNEW)).GetComponent<CameraSwitcherNEW>().Set("triggerTag", "Player")
                .Set("VirtualCameras", cams.Select(c => c.GetComponent<VCam>()));
            o = Mover(V(20, 0, 0), "Untagged");
            p = Mover(V(30, 0, 0));
        });
        bool[] On(Transform t) { t.position = V(9, 0, 0); Frame(); return cams.Select(c => c.activeSelf).ToArray(); }
        Assert.Equal(new[] { false, true, true }, On(o));
        Assert.Equal(new[] { true, false, false }, On(p));
    }

    /// <summary>
    /// Before entry the primary camera is enabled and the zone's child camera disabled; the player
    /// entering the zone swaps them.
    /// </summary>
    [Fact] // J49
    public void Switcher_PrimaryThenChild()
    {
        VCam a = null, b = null;
        Transform p = null;
        Build(() =>
        {
            var z = Zone(V(9, 0, 0), 0, typeof(CameraSwitcher_));
            (b = Make<VCam>()).transform.SetParent(z.transform);
            z.GetComponent<CameraSwitcher_>().Set("triggerTag", "Player").Set("primaryCamera", a = Make<VCam>()).Set("virtualCameras", new[] { a, b });
            p = Mover(V(30, 0, 0));
        });
        Frame();
        Assert.Equal((true, false), (a.enabled, b.enabled));
        p.position = V(9, 0, 0); Frame();
        Assert.Equal((false, true), (a.enabled, b.enabled));
    }

    /// <summary>
    /// In the first frame x covers 5 of 64 but y only 2.0625 of 66, a 32nd of the way to a point 2
    /// above the player. After 5 seconds the follower sits at (64,66,0).
    /// </summary>
    [Fact] // J50
    public void FollowerSlowerVertically()
    {
        Transform f = null;
        Build(() => f = Make<CameraTargetFollower>().Set("player", Make("P", V(64, 64, 0)).transform).transform);
        Frame();
        Near(V(5, 2.0625f, 0), f.position);
        Run(5);
        Near(V(64, 66, 0), f.position);
    }

    /// <summary>
    /// The mouse at the top-right corner for 3 seconds tilts the camera to (-3.5355, 3.5355, 0),
    /// that is 5 divided by the square root of 2 on each axis. Two hits .2 seconds apart shake its
    /// position off zero, and 1.1 seconds after the second it must be back at the origin.
    /// </summary>
    [Fact] // J51
    public void CursorFollowTiltsAndShakes()
    {
        Transform c = null;
        Build(() => (c = Make<CursorCameraFollow>(default, typeof(VCam)).transform).SetParent(Make("R", V(0, 5, 0)).transform));
        Mouse(1920, 1080); Run(3);
        Assert.True(Quaternion.Angle(Quaternion.Euler(-3.5355f, 3.5355f, 0), c.localRotation) < .01f);
        Hit(); Run(.2f); Hit(); // a second hit while it shakes
        Assert.NotEqual(Vector3.zero, c.position);
        Run(1.1f);
        Near(Vector3.zero, c.position);
    }

    /// <summary>
    /// Avoidance must be on only inside a layer 4 zone, the layer named CameraCollider. The zones
    /// at x 0 and 3, stretched 4 wide, contain -1, 1.5 and 4; -10 lies outside both, and the zone
    /// at 10 is on layer 0.
    /// </summary>
    [Fact] // J52
    public void AvoidObstaclesWhileInAnyZone()
    {
        CinemachineCollider c = null;
        Build(() =>
        {
            Zone(default, 4).transform.localScale = Zone(V(3, 0, 0), 4).transform.localScale = V(4, 1, 1);
            Zone(V(10, 0, 0), 0);
            c = Make<CinemachineCollider>(V(-10, 0, 0), typeof(VCam), typeof(DynamicAvoidObstacles), typeof(BoxCollider), typeof(Rigidbody));
            Host.Layer(4, "CameraCollider");
        });
        bool[] on = new[] { -10, -1, 1.5f, 4, 10 }.Select(x => { c.transform.position = V(x, 0, 0); Frame(); return c.m_AvoidObstacles; }).ToArray();
        Assert.Equal(new[] { false, true, true, true, false }, on);
    }

    /// <summary>
    /// A forge hit sets IsHitBABABA on the tower animator. After ChangeFiedlOfView the lens must
    /// read 55 at .5 seconds and 53 by .65 seconds.
    /// </summary>
    [Fact] // J53
    public void HammerEffectHitsAndTweensFov()
    {
        HammerCameraEffectHandler h = null;
        Animator a = null;
        Build(() => { a = Make<Animator>(); h = Make<HammerCameraEffectHandler>(default, typeof(VCam)).Set("tower", a.gameObject); });
        Hit();
        Assert.True(a.GetBool("IsHitBABABA"));
        var v = h.GetComponent<VCam>();
        h.ChangeFiedlOfView();
        Run(.5f);
        float fov = v.m_Lens.FieldOfView;
        Run(.15f);
        Assert.Equal((55f, 53f), (fov, v.m_Lens.FieldOfView));
    }
}
