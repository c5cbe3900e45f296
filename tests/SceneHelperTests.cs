/*
 * Boots the scene, notes the starting state of the moving scene objects and of the audio delay
 * label, runs one simulated second, and checks that each changed by its expected amount. It then
 * checks that the tutorial hand follows its target, that the logo Animator is off, and that the
 * audio delay test plays a sound on Space and logs a positive number.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class T3SceneHelperTests
{
    // The stand-in LineRenderer has no GetPosition(s).
    static Vector3[] Points(LineRenderer r) =>
        (Vector3[])((Vector3[])typeof(LineRenderer).GetField("m_Positions", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(r)).Clone();

    [Fact]
    public void SceneHelpers_EachChangesWhatItDrivesOverFrames()
    {
        Game.Boot();
        var clouds = Game.Find("Scene/Clouds").transform;
        var water = Game.Find<MeshRenderer>("Scene/Water").material;
        var fan = Game.Find("Scene/Fan").transform;
        var tree = Game.Find<AnimTools_Tree>("Scene/Tree").body;
        // Tilting the tree's parent 40 degrees tests that the body's local tilt stays within 4
        // degrees of its start.
        tree.parent.localEulerAngles = new Vector3(0, 0, 40);
        float treeTilt = tree.localEulerAngles.z;
        var rope = Game.Find<LineRenderer>("Scene/Rope");
        var lamp = Game.Find("Scene/Lamp").transform;
        var shadow = Game.Find("Scene/Shadow").transform;
        var delayText = Game.Find<DPSSSS>("Canvas/AudioDelay").text;
        Vector3 cloudsAt = clouds.position, fanAt = fan.localEulerAngles, treeAt = tree.eulerAngles;
        Vector2 waterAt = water.mainTextureOffset;
        Vector3[] ropeAt = Points(rope);
        var lampSprite = Game.Find<SpriteRenderer>("Scene/Lamp");
        float alphaAt = lampSprite.color.a, tiltAt = lamp.localEulerAngles.z;
        GameManager.instance.audioDelay = 0.25f;
        Game.Run(1);

        // Clouds drift 0.3 units along x in one second, checked to 2 decimals.
        Assert.Equal(0.3f, clouds.position.x - cloudsAt.x, 2);
        Assert.NotEqual(waterAt, water.mainTextureOffset);
        // The fan turns 90 degrees per second, and the double modulo wraps negative differences
        // into 0 to 360.
        Assert.Equal(90, ((fan.localEulerAngles.z - fanAt.z) % 360 + 360) % 360, 0);
        Assert.NotEqual(treeAt, tree.eulerAngles);
        // Adding 540, taking mod 360 and subtracting 180 maps the difference into -180 to 180. For
        // example, 359 against 1 gives (358+540)%360-180 = -2.
        Assert.InRange((tree.localEulerAngles.z - treeTilt + 540) % 360 - 180, -4, 4);
        Assert.True(rope.positionCount > 10);
        Assert.NotEqual(ropeAt, Points(rope));
        Assert.True(lampSprite.color.a < alphaAt && lamp.localEulerAngles.z > tiltAt);
        // Lamp alpha follows height: y from -2 to 2 maps to alpha 0.2 to 1, so y = 0 gives 0.6.
        // Its tilt is 10 times its x.
        Assert.Equal(Mathf.Lerp(0.2f, 1, Mathf.InverseLerp(-2, 2, lamp.localPosition.y)), lampSprite.color.a, 3);
        Assert.Equal(10 * lamp.localPosition.x, lamp.localEulerAngles.z, 0.01);
        Assert.Equal(lamp.position, shadow.position);
        Assert.Equal(0.25f.ToString(), delayText.text);

        var hand = Game.Find<HandTutorial>("Canvas/Pages/MainMenu/tutorial_first");
        hand.target = lamp;
        hand.offsetTarget = new Vector3(0, 1, 0);
        Game.Do("call Canvas OpenPage MainMenu");
        Game.Run(0.1f);
        Assert.Equal(lamp.position + hand.offsetTarget, hand.transform.position);

        Assert.False(Game.Find<Animator>("Canvas/Pages/EnterPage/Logo").enabled);

        Game.Do("call Scene/AudioDelayTest SetActive true");
        Game.Run(0.1f);
        // The log is cleared under its lock, so only lines written after Space can satisfy the
        // check below.
        lock (Game.log) Game.log.Clear();
        Game.Do("key Space");
        Game.Run(0.5f);
        Assert.True(Game.Find<DPSLIB>("Scene/AudioDelayTest").source.isPlaying);
        lock (Game.log) Assert.Contains(Game.log, l => float.TryParse(l, out var t) && t > 0);
    }
}
