using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of the game, played through the start's scene.</summary>
public class JobTests : Play
{
    [Fact]
    public void Fire1OnTheTitleStartsAGame()
    {
        Run(1);
        Assert.True(Manager.titleScene.activeSelf);
        Run(1, "Fire1");
        Assert.False(Manager.titleScene.activeSelf);
        Assert.True(Manager.gameScene.activeSelf);
        Assert.Equal("0", Manager.scoreText.text);
        Assert.Equal(3, Lives);
    }

    [Fact]
    public void ALevelIsSweptSeededAndAnnounced()
    {
        var sweeper = Manager.mines.mineSweeper.transform;
        Run(2, "Fire1");
        Assert.Equal(28, Seeds.Length);
        Assert.All(Seeds, s => Assert.Equal(0, s.transform.position.x));
        Run(30);
        Assert.InRange(sweeper.position.z, 1, 9);
        Assert.False(Manager.player.gameObject.activeSelf);
        Run(10);
        var sliding = Seeds.Select(s => (s.transform, s.transform.position.x)).ToArray();
        RunUntil(() => Manager.player.gameObject.activeSelf);
        Assert.False(sweeper.gameObject.activeSelf);
        Assert.Contains(sliding, s => s.x != 0 && Mathf.Abs(s.x) < Mathf.Abs(s.transform.position.x) - 0.1f);
        Assert.True(Message.enabled);
        Assert.Equal("MINE FIELD 1", Message.text);
        Assert.False(Ship.LockControls);
        Run(40);
        Assert.Equal(1, Message.alpha);
        RunUntil(() => !Message.enabled, 200);
    }

    [Fact]
    public void MinesHatchOneAtATimeAndPopIn()
    {
        StartGame();
        Assert.InRange(RunUntil(() => Mines.Length == 1), 29, 31);
        var mine = Mines[0];
        Assert.Equal(27, Seeds.Length);
        float largest = 0;
        for (int i = 0; i < 30; i++, Run(1))
            largest = System.Math.Max(largest, mine.transform.localScale.x);
        Assert.True(largest > 0.75f);
        Assert.InRange(RunUntil(() => Mines.Length == 2), 0, 1);
        RunUntil(() => Mines.Length == 4);
        Run(60);
        Assert.Equal(24, Seeds.Length);
        Assert.Equal(0.75f, mine.transform.localScale.x, 1);
        Assert.All(Mines, m => Assert.Equal(0, m.MineType));
    }

    [Fact]
    public void MinesDriftWrapSpinAndHome()
    {
        StartLevel(2);
        RunUntil(() => Mines.Length == 4);
        Run(80);
        var tetra = Mines.First(m => m.MineType == 0);
        var magnetic = Mines.First(m => m.MineType == 2);
        var (position, up, distance) = (tetra.transform.position, tetra.transform.up, magnetic.transform.position.magnitude);
        Run(6);
        var step = tetra.transform.position - position;
        Assert.Equal(0.05f, step.magnitude, 3);
        Assert.Equal(Mathf.Abs(step.x), Mathf.Abs(step.y), 4);
        Assert.NotEqual(up, tetra.transform.up);
        Assert.Equal(distance - 0.05f, magnetic.transform.position.magnitude, 3);
        tetra.transform.position = new Vector3(3.2f, 0, 0);
        Run(1);
        Assert.InRange(tetra.transform.position.x, -3, -2.7f);
    }

    [Fact]
    public void TheShipTurnsThrustsAndWraps()
    {
        StartGame();
        Input.SetAxis("Horizontal", 1);
        Run(10);
        Assert.True(Ship.transform.up.x > 0.5f);
        Assert.True(Ship.transform.position.magnitude > 0.05f);
        Assert.True(Ship.flyingSound.isPlaying);
        Assert.Equal(30, Ship.exhaustParticles.emission.rateOverTimeMultiplier);
        Assert.Equal(5, Ship.exhaustParticles.main.startSpeedMultiplier);
        Input.SetAxis("Horizontal", 0);
        Ship.transform.position = new Vector3(3, 0, 0);
        Run(1);
        Assert.InRange(Ship.transform.position.x, -3, -2.8f);
        Assert.False(Ship.flyingSound.isPlaying);
        Assert.Equal(0, Ship.exhaustParticles.emission.rateOverTimeMultiplier);
    }

    [Fact]
    public void Fire1ShootsAtMostFourBulletsThatWrapAndExpire()
    {
        StartGame();
        Run(1, "Fire1");
        var bullet = Manager.bullets.GetChild(0);
        Assert.True(Ship.shootingSound.isPlaying);
        Run(5);
        Assert.Equal(1, Manager.bullets.childCount);
        Assert.Equal(0, bullet.position.x, 4);
        Assert.Equal(0.5f, bullet.position.y, 3);
        for (int i = 0; i < 5; i++)
            Run(1, "Fire1");
        Assert.Equal(4, Manager.bullets.childCount);
        Run(40);
        Assert.True(bullet.position.y < 0);
        Run(12);
        Assert.False(bullet);
        Run(10);
        Assert.Equal(0, Manager.bullets.childCount);
    }

    [Fact]
    public void AHitMineExplodesInItsColourScoresAndSplits()
    {
        StartGame();
        RunUntil(() => Mines.Length == 1);
        Run(60);
        var (mine, count) = (Mines[0], Mines.Length);
        var colour = mine.GetComponent<Renderer>().material.color;
        Hit(mine);
        Assert.False(mine);
        Assert.Equal(0, Manager.bullets.childCount);
        Assert.Equal("100", Manager.scoreText.text);
        Assert.Equal(count + 1, Mines.Length);
        Assert.Equal(2, Mines.Count(m => m.mineScale == 1));
        var explosion = Assert.Single(Found<KillParticleSystemWhenDone>());
        var fragments = Assert.Single(Found<FragmentExplosion>());
        var piece = fragments.transform.GetChild(0);
        Run(1);
        Assert.Equal(colour / colour.maxColorComponent, explosion.GetComponent<ParticleSystem>().main.startColor);
        var (spread, brightness) = ((piece.position - fragments.transform.position).magnitude, piece.GetComponent<Renderer>().sharedMaterial.color.g);
        Run(10);
        Assert.True((piece.position - fragments.transform.position).magnitude > spread);
        Assert.True(piece.GetComponent<Renderer>().sharedMaterial.color.g < brightness);
        Run(50);
        Assert.Empty(Found<KillParticleSystemWhenDone>());
        Assert.Empty(Found<FragmentExplosion>());
    }

    [Fact]
    public void HitFireballsShootSpinningSpikesThatPassMinesAndDestroyTheShip()
    {
        StartLevel(7);
        RunUntil(() => Mines.Length == 4);
        Hit(Mines.First(m => m.MineType == 1));
        Hit(Mines.First(m => m.MineType == 3));
        var spikes = Found<FireballBullet>("Mine");
        Assert.Equal(2, spikes.Length);
        Run(1);
        var mesh = spikes[0].GetComponent<MeshFilter>().sharedMesh;
        Assert.Equal(5, mesh.vertexCount);
        Assert.Equal(8, mesh.GetIndices(0).Length);
        var up = spikes[0].transform.up;
        var distances = spikes.Select(s => (s.transform.position - Ship.transform.position).magnitude).ToArray();
        Mines.First(m => m.MineType == 0).transform.position = spikes[0].transform.position;
        Run(2);
        Assert.True(spikes[0]);
        for (int i = 0; i < 2; i++)
            Assert.Equal(distances[i] - 5 * 2 / 60f, (spikes[i].transform.position - Ship.transform.position).magnitude, 3);
        Assert.NotEqual(up, spikes[0].transform.up);
        float nearest = float.MaxValue;
        for (int i = 0; i < 120 && Lives == 3; i++, Run(1))
            nearest = spikes.Where(s => s).Select(s => (s.transform.position - Ship.transform.position).magnitude).DefaultIfEmpty(nearest).Min();
        Assert.Equal(2, Lives);
        Assert.True(nearest < 0.4f);
        Assert.All(spikes, s => Assert.False(s));
    }

    [Fact]
    public void ClearingALevelLocksTheShipAndStartsTheNext()
    {
        // A sweeper slower than the seeds announces each level once it is done.
        Manager.mines.mineSweeper.duration = 4;
        int announced = 0;
        Manager.mines.MinesSeededEvent += () => announced++;
        StartGame();
        ClearLevel();
        Assert.Empty(Mines);
        Assert.True(Ship.LockControls);
        Assert.Equal(Vector3.zero, Ship.transform.position);
        Input.SetAxis("Horizontal", 1);
        Run(10);
        Assert.Equal(Vector3.zero, Ship.transform.position);
        Input.SetAxis("Horizontal", 0);
        RunUntil(() => Seeds.Length == 28, 70);
        RunUntil(() => Message.enabled && Message.text == "MINE FIELD 2");
        Assert.False(Ship.LockControls);
        RunUntil(() => Mines.Length == 4);
        Assert.Equal(new[] { 0, 0, 0, 1 }, Mines.Select(m => m.MineType));
        Assert.Equal(2, announced);
    }

    [Fact]
    public void AMineOnTheShipCostsALifeAndTheLastEndsTheGame()
    {
        StartGame();
        for (int lives = 2; lives >= 0; lives--)
        {
            RunUntil(() => Mines.Length > 0 && Manager.player.gameObject.activeSelf);
            Mines[0].transform.position = Ship.transform.position;
            Run(1);
            Assert.Equal(lives, Lives);
            Assert.False(Ship.transform.GetChild(0).gameObject.activeSelf);
            Assert.Contains(Found<FragmentExplosion>(), f => f.transform.localScale.x == 1);
            if (lives > 0)
                Assert.Equal(28, Seeds.Length);
        }
        Assert.Equal("GAME OVER", Message.text);
        // It holds its full time, though "MINE FIELD 1" was still showing.
        Run(130);
        Assert.Equal(1, Message.alpha);
        Run(1, "Fire1");
        Assert.True(Manager.titleScene.activeSelf);
        Assert.False(Manager.gameScene.activeSelf);
    }

    [Theory]
    [InlineData("Sony DUALSHOCK 4", Controllers.ControllerTypeID.DualShock)]
    [InlineData("Wireless Controller", Controllers.ControllerTypeID.DualShock)]
    [InlineData("Xbox 360 Controller", Controllers.ControllerTypeID.XBox)]
    [InlineData("USB Joystick", Controllers.ControllerTypeID.None)]
    [InlineData("Xbox 360 Controller|Wireless Controller|USB Joystick", Controllers.ControllerTypeID.DualShock)]
    public void TheJoystickNamesChooseTheOneController(string names, Controllers.ControllerTypeID type)
    {
        Input.SetJoystickNames(names.Split('|'));
        var second = new GameObject("Second").AddComponent<Controllers>();
        Run(1);
        Assert.Same(scene.controllers, Controllers.Instance);
        Assert.Equal(type, Controllers.Instance.ControllerType);
        Assert.False(second);
    }

    [Fact]
    public void MediaKeysToggleTheSoundSkipTheFrameAndEscapeQuits()
    {
        Run(1, "PlayPause");
        Assert.Equal(0, AudioListener.volume);
        Run(1, "PlayPause");
        Assert.Equal(1, AudioListener.volume);
        Run(1, "Next", "Escape");
        Assert.False(Application.quitRequested);
        Run(1, "Escape");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void TheLogoPulsesAndTurnsAndTheLightsFlicker()
    {
        var logo = Manager.titleScene.transform.Find("Logo");
        Run(15);
        var material = logo.GetComponent<MeshRenderer>().material;
        Assert.Equal(0.2f * 5, material.color.r, 3);
        Run(30);
        Assert.Equal(0.2f * 0.5f, material.color.r, 3);
        Assert.Equal(-Mathf.Sin(33.75f * Mathf.PI / 180), logo.up.x, 3);

        Run(1, "Fire1");
        var light = Manager.gameScene.transform.Find("Light").GetComponent<Light>();
        var firmness = scene.prefabs.transform.Find("FireballBullet").GetComponent<MeshRenderer>().sharedMaterial;
        Run(15);
        Assert.Equal(5.5f, firmness.GetFloat("_Firmness"), 3);
        var colour = light.color;
        Assert.InRange(colour.g, 0.4f, 0.8f);
        Assert.InRange(colour.b, 0.1f, 0.4f);
        Run(15);
        Assert.Equal(1, firmness.GetFloat("_Firmness"), 3);
        Assert.NotEqual(colour, light.color);
    }

    [Fact]
    public void AnObjectLeavingTheBoundsAppearsJustOutsideTheOtherSide()
    {
        Run(1, "Fire1");
        var probe = new GameObject("Probe");
        probe.AddComponent<Collider>();
        probe.transform.position = new Vector3(2, 1, 0);
        Run(1);
        probe.transform.position = new Vector3(3.6f, 1, 0);
        Run(1);
        Assert.Equal(-3.5f, probe.transform.position.x, 4);
        Assert.Equal(1, probe.transform.position.y, 4);
    }

    [Fact]
    public void AModelGetsOneWireframeOfItsSharpEdges()
    {
        var model = new GameObject("Cube");
        var mesh = model.AddComponent<MeshFilter>().mesh;
        var solid = model.AddComponent<MeshRenderer>();
        model.AddComponent<SharpEdgeLineModel>().doConversion = true;
        // A cube of six faces, four vertices and two triangles each, with face normals.
        var axes = new[] { new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 0, 1) };
        mesh.vertices = new Vector3[24];
        mesh.normals = new Vector3[24];
        mesh.triangles = new int[36];
        for (int face = 0; face < 6; face++)
        {
            var (normal, u, w) = (axes[face / 2] * (face % 2 * 2 - 1), axes[(face / 2 + 1) % 3], axes[(face / 2 + 2) % 3]);
            for (int corner = 0; corner < 4; corner++)
            {
                mesh.vertices[face * 4 + corner] = normal + u * (corner / 2 * 2 - 1) + w * ((corner + 1) / 2 % 2 * 2 - 1);
                mesh.normals[face * 4 + corner] = normal;
            }
            for (int i = 0; i < 6; i++)
                mesh.triangles[face * 6 + i] = face * 4 + new[] { 0, 1, 2, 0, 2, 3 }[i];
        }
        Run(2);
        model.GetComponent<SharpEdgeLineModel>().doConversion = true;
        Run(1);
        Assert.Equal(1, model.transform.childCount);
        Assert.Equal(24, model.transform.Find("Wireframe").GetComponent<MeshFilter>().sharedMesh.GetIndices(0).Length);
        Assert.False(solid.enabled);
    }
}
