/*
 * Exercises the sanity system: scares of each type add to a sanity value whose thresholds set
 * SanityLevel, and objectives and Faint lower it. Effects are watched through the camera's field
 * of view and local offset, GUI.color's alpha, the Printed log of sounds and texts, and the
 * player's animation.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ScareType = SanityManager.ScareType;

public class SanityTests : SceneTest {

    /// <summary>
    /// The camera's unshaken local position; Shake gives the distance from it.
    /// </summary>
    private static Vector3 Rest = new Vector3(0, 0.6f, 0);

    private static float Shake() {
        return Vector3.Distance(Camera.main.transform.localPosition, Rest);
    }

    /// <summary>Runs frames and gives the largest offset of the camera from its rest position.</summary>
    private static float MaxShake(float seconds) {
        float most = 0;
        // Round(seconds / 0.02) frames, e.g. 100 for 2 s, so float division cannot drop a frame.
        for (int i = 0; i < System.Math.Round(seconds / 0.02f); i++) {
            Host.Frame(0.02f);
            most = System.Math.Max(most, Shake());
        }
        return most;
    }

    [Fact]
    public void ObjectivesShowTextPlaySoundsAndEaseSanity() {
        Assert.False(Offers(Map.KeysRoom, 30));
        Map.forceObjective = MapManager.ForceObjectivePhase.Phase1;
        Map.GlowsticksPicked();
        Assert.Equal(1, Printed("text: Glowsticks picked up"));
        Assert.Equal(1, Printed("sound: glowstickGrab"));
        Assert.Equal(1, Printed("text: Press F to use a glowstick"));
        Assert.Equal(MapManager.ForceObjectivePhase.Stopped, Map.forceObjective);
        Assert.True(Offers(Map.KeysRoom, 60));
        GameObject toolTip = Host.Scene.Single(o => o.name == "ToolTipText(Clone)");
        // The tooltip, found by its clone name, must outlast 4.9 s and be gone by 5.1 s.
        Run(4.9f);
        Assert.False(toolTip == null);
        Run(0.2f);
        Assert.True(toolTip == null);

        // 200 taken off: 300 of scares and 5 s of time leave the character sane, 50 more scare it.
        Scare(ScareType.Strong, 6);
        // Six strong scares make the 300 above, so each counts 50, the figure the later counts
        // rely on.
        Assert.Equal(SanityManager.SanityLevel.Sane, Sanity.CharacterSanityLevel);
        Scare(ScareType.Strong);
        Assert.Equal(SanityManager.SanityLevel.Scared, Sanity.CharacterSanityLevel);

        Map.forceObjective = MapManager.ForceObjectivePhase.Phase1;
        Map.KeysPicked();
        Assert.Equal(1, Printed("text: Keys picked up"));
        Assert.Equal(1, Printed("sound: keysGrab"));
        Assert.Equal(MapManager.ForceObjectivePhase.Stopped, Map.forceObjective);
        Assert.Equal(MapManager.CreatureMode.AggressiveOnly, Map.CreatureStatus);
        Assert.Equal(0.2f, Map.CreatureProb);
        // 300 taken off: from 150, 650 of scares reach 500.
        Scare(ScareType.Strong, 12);
        // 12 strong scares give 600: 150 + 600 - 300 = 450, still Scared; the 13th reaches 500.
        Assert.Equal(SanityManager.SanityLevel.Scared, Sanity.CharacterSanityLevel);
        Scare(ScareType.Strong);
        Assert.Equal(SanityManager.SanityLevel.Terrified, Sanity.CharacterSanityLevel);
    }

    [Fact]
    public void LightsOffDarkensTurnsEveryLightOffAndScares() {
        Player.transform.position = new Vector3(0, 1.31f, 2);
        Host.Frame(0.02f);
        PlayerPrefs.SetFloat("_gama", 0.8f);
        Map.LightsOff();
        // Brightness 0.8 is expected to give half, 0.4, of ambient red; a reloaded scene gives 0.
        Assert.Equal(0.4f, RenderSettings.ambientLight.r, 4);
        Assert.Equal(1, Printed("sound: explosion"));
        GameObject[] lightWalls = GameObject.FindGameObjectsWithTag("LightWall");
        Assert.Equal(2, lightWalls.Length);
        Assert.All(lightWalls, wall => Assert.False(wall.GetComponent<Light>().enabled));
        Assert.True(Map.AreLightsOff);
        Run(1);
        // One second later the view is wider than 70, past the 60 at rest.
        Assert.True(Camera.main.fov > 70);

        Example.LoadScene();
        Map.LightsOff();
        Assert.Equal(0f, RenderSettings.ambientLight.r);
    }

    [Fact]
    public void ScaresRaiseTheSanityLevelOneThresholdAtATime() {
        Scare(ScareType.Strong, 2);
        Scare(ScareType.Weak, 2);
        Assert.Equal(SanityManager.SanityLevel.Sane, Sanity.CharacterSanityLevel);
        // 230 is held at 150, so seven more strong scares are needed for 500.
        Scare(ScareType.Chase);
        Assert.Equal(SanityManager.SanityLevel.Scared, Sanity.CharacterSanityLevel);
        Assert.Equal(1, Printed("sound: ambientScared (loop)"));
        // 150 + 6 × 50 = 450 stays Scared; the seventh makes 500 and Terrified.
        Scare(ScareType.Strong, 6);
        Assert.Equal(SanityManager.SanityLevel.Scared, Sanity.CharacterSanityLevel);
        Scare(ScareType.Strong);
        Assert.Equal(SanityManager.SanityLevel.Terrified, Sanity.CharacterSanityLevel);
        Assert.Equal(1, Printed("sound: ambientTerrified (loop)"));

        // Terrified: environment sounds every 10 s instead of 20, and the field of view calms to 85.
        Run(40);
        // 40 s at one sound per 10 s gives 4 across the three kinds.
        Assert.Equal(4, Printed("sound: drip") + Printed("sound: creak") + Printed("sound: steps"));
        Assert.Equal(85, Camera.main.fov);

        while (Sanity.CharacterSanityLevel != SanityManager.SanityLevel.Insane)
            Scare(ScareType.Strong);
        Assert.Equal(1, Printed("sound: ambientInsane (loop)"));
        Assert.True(Player.GetComponent<Animation>().IsPlaying("slowCamera"));
        // MaxShake(2) runs 100 frames; the insane shake is nonzero but under 0.01 while the view
        // widens to 130.
        float shake = MaxShake(2);
        Assert.Equal(130, Camera.main.fov);
        Assert.True(shake > 0 && shake < 0.01f);

        // Faint goes back to Scared at 150.
        Sanity.Faint();
        Assert.Equal(SanityManager.SanityLevel.Scared, Sanity.CharacterSanityLevel);
        Scare(ScareType.Strong, 6);
        Assert.Equal(SanityManager.SanityLevel.Scared, Sanity.CharacterSanityLevel);
        Scare(ScareType.Strong);
        Assert.Equal(SanityManager.SanityLevel.Terrified, Sanity.CharacterSanityLevel);
    }

    [Fact]
    public void StressFadesVignetteAndFieldOfViewInThenCalmsDown() {
        // A weak scare that leaves the level as it is does not stress.
        Scare(ScareType.Weak);
        Run(1);
        // 60 is the field of view at rest; the weak scare leaves it there, and the vignette near
        // clear.
        Assert.Equal(60, Camera.main.fov);
        Assert.True(GUI.color.a < 0.1f);

        Scare(ScareType.Strong);
        // 24 degrees a second, however many GUI events a frame has.
        Run(0.5f);
        // At 24 degrees a second from 60, 0.5 s gives 72, and 1.25 s reaches the cap of 90, still
        // held at 4 s.
        Assert.Equal(72, Camera.main.fov, 1);
        Run(3.5f);
        Assert.Equal(90, Camera.main.fov);
        Assert.Equal(1, GUI.color.a);
        // A new scare gives a fresh 8 s.
        Scare(ScareType.Strong);
        // The fresh scare holds 90 through 7.9 s; by 8.9 s view and vignette are easing back.
        Run(7.9f);
        Assert.Equal(90, Camera.main.fov);
        Run(1);
        Assert.True(Camera.main.fov < 90);
        Assert.True(GUI.color.a < 1);
    }

    [Fact]
    public void ChaseScarePulsesFourTimesThenEnds() {
        Scare(ScareType.Chase);
        PlayerController player = Player.GetComponent<PlayerController>();
        Assert.True(player.BeingChased);
        // No heartbeat in the first 0.9 s, the first by 1.1 s, then one per 2 s window read by
        // MaxShake.
        Run(0.9f);
        Assert.Equal(0, Printed("sound: heartbeat"));
        float[] volumes = { 1f, 0.667f, 0.5f, 0.4f };
        // shakes keeps each pulse's peak; 0.02 × 1.5 = 0.03 per axis gives at most 0.03 × √2 ≈
        // 0.0424 on two, hence the 1.42 factor, while strength 3 must exceed 0.03.
        float[] shakes = new float[4];
        Run(0.2f);
        for (int pulse = 0; pulse < 4; pulse++) {
            Assert.Equal(pulse + 1, Printed("sound: heartbeat"));
            Assert.Equal(volumes[pulse], Camera.main.audio.volume, 3);
            shakes[pulse] = MaxShake(2);
        }
        // Strength 3, 1.5, 3, 1.5: at most 0.02 of offset for each unit, on two axes.
        Assert.True(shakes[0] > 0.03f && shakes[1] < 0.03f * 1.42f && shakes[2] > 0.03f && shakes[3] < 0.03f * 1.42f);
        Assert.False(player.BeingChased);

        Scare(ScareType.Chase);
        Run(1.5f);
        Assert.Equal(5, Printed("sound: heartbeat"));
        // StopChasing ends the pulses: after five heartbeats none follow in 4 s, and the camera
        // settles within 1e-4 of rest.
        Sanity.StopChasing();
        Run(4);
        Assert.Equal(5, Printed("sound: heartbeat"));
        Assert.True(Shake() < 1e-4f);
    }
}
