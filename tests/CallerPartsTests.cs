/*
 * Exercises single components directly in this process, without the host: colour conversion, a
 * vertical gradient on UI vertices, the Benchmark03 spawner, the camera follow and a gravity
 * script. Each test builds its own GameObjects and drives time through StandInEngine with RunFrame
 * or RunSeconds. It then checks the resulting values and destroys what it made, so later tests in
 * the shared scene meet no leftovers.
 */
using System.Collections.Generic;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CallerPartsTests
{
    [Fact]
    public void ColorHsvConvertsRgbToHsvAndBack()
    {
        ColorHsv hsv = ColorHsv.RGBToHSV(new Color(1f, 0.5f, 0f));
        // Orange (1, 0.5, 0) has red as its maximum, so hue = 60° × (g − b) / (max − min) = 30°,
        // stored as a fraction of a turn (30/360). S = (max − min) / max = 1 and V = max = 1.
        Assert.Equal(30f / 360f, hsv.H, 4);
        Assert.Equal(1f, hsv.S, 4);
        Assert.Equal(1f, hsv.V, 4);
        // Going back, 210° lies in the cyan-to-blue sector. V 0.8 gives blue 0.8 and S 0.5 gives
        // red 0.8 × (1 − 0.5) = 0.4, while green sits halfway between them at 0.6.
        Color back = ColorHsv.HSVToRGB(new ColorHsv(210f / 360f, 0.5f, 0.8f));
        Assert.Equal(0.4f, back.r, 4);
        Assert.Equal(0.6f, back.g, 4);
        Assert.Equal(0.8f, back.b, 4);
    }

    [Fact]
    public void GradientColoursLowestVertexBottomAndHighestTop()
    {
        var go = new GameObject("Label");
        go.AddComponent<Text>();
        Gradient gradient = go.AddComponent<Gradient>();
        gradient.topColor = new Color32(255, 0, 0, 255);
        gradient.bottomColor = new Color32(0, 0, 255, 255);
        var vh = new VertexHelper();
        // The vertices are added out of height order, so the gradient has to find the lowest and
        // highest by position, not by index: index 1 is y 0 and index 2 is y 100.
        foreach (float y in new[] { 50f, 0f, 100f })
            vh.AddVert(new UIVertex { position = new Vector3(0, y, 0) });

        gradient.ModifyMesh(vh);

        var v = new UIVertex();
        vh.PopulateUIVertex(ref v, 1);
        Assert.Equal((0, 0, 255), (v.color.r, v.color.g, v.color.b));
        vh.PopulateUIVertex(ref v, 2);
        Assert.Equal((255, 0, 0), (v.color.r, v.color.g, v.color.b));
        Object.DestroyImmediate(go);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void Benchmark03SpawnsTheTexts(int spawnType)
    {
        var go = new GameObject("Benchmark");
        Benchmark03 bench = go.AddComponent<Benchmark03>();
        bench.SpawnType = spawnType;
        bench.NumberOfNPC = 5;
        bench.TheFont = new Font();
        // The test expects all five texts to exist after this single frame.
        StandInEngine.RunFrame();

        var texts = new List<string>();
        foreach (GameObject g in StandInEngine.AllObjects())
        {
            if (spawnType == 0 && g.GetComponent<TextMeshPro>() is TextMeshPro tmp) texts.Add(tmp.text);
            // For the TextMesh path only meshes whose renderer uses the assigned font's material
            // are counted, so other TextMesh objects in the shared scene are ignored.
            if (spawnType != 0 && g.GetComponent<TextMesh>() is TextMesh tm && tm.GetComponent<Renderer>().sharedMaterial == bench.TheFont.material) texts.Add(tm.text);
        }
        Assert.Equal(new[] { "@", "@", "@", "@", "@" }, texts);
        // The spawned texts are found again by component and destroyed one by one, rather than
        // relying on the destruction of the Benchmark object to remove them.
        foreach (GameObject g in StandInEngine.AllObjects())
            if (g.GetComponent<TextMeshPro>() != null || g.GetComponent<TextMesh>() != null) Object.DestroyImmediate(g);
        Object.DestroyImmediate(go);
    }

    [Fact]
    public void CameraControlPutsTheCameraAtItsDataBehindThePlayer()
    {
        var player = new GameObject("Player");
        player.transform.position = new Vector3(1, 2, 3);
        CameraControl control = new GameObject("Camera").AddComponent<CameraControl>();
        control.Init(player);
        StandInEngine.RunSeconds(0.1f);

        // beginCameraData: distance 6.5, mX 180, mY 15, height 0.36, no damping.
        Quaternion rotation = Quaternion.Euler(15, 180, 0);
        // The camera offset of −6.5 along z is rotated by pitch 15 and yaw 180, placed at the
        // player and raised by 0.36; with no damping, 0.1 s is enough for the camera to arrive.
        Vector3 expected = rotation * new Vector3(0, 0, -6.5f) + player.transform.position + new Vector3(0, 0.36f, 0);
        Assert.True(Vector3.Distance(expected, control.transform.position) < 1e-4f);
        Object.DestroyImmediate(player);
        Object.DestroyImmediate(control.gameObject);
    }

    [Fact]
    public void PhysicsGravityMovesTheObjectDown()
    {
        PhysicsGravity ball = new GameObject("Ball").AddComponent<PhysicsGravity>();
        StandInEngine.RunSeconds(1f);
        // The precision argument of 1 means the y only has to round to −5 at one decimal place.
        Assert.Equal(-5f, ball.transform.position.y, 1);
        Object.DestroyImmediate(ball.gameObject);
    }
}
