/*
 * Builds the whole scene in code and returns handles to its main scripts. Root makes each
 * top-level object and switches it off at once, and Child hangs new objects beneath it, so nothing
 * wakes while Build adds components and links them to one another. Only the last step activates
 * the Controllers, Director, GameManager and Title roots, after every reference is in place. The
 * Prefabs and Game roots stay off. The local Mine function uses the explosion, fragments and
 * tetrahedron made before it, so those must exist before it is first called.
 */
using Dalrevel.XR;
using LookingGlass.Extras;
using TMPro;
using UnityEngine;

/// <summary>
/// The game's scene, built in code as the engine would load it: each root is wired while it is
/// inactive, then the roots that start active are activated. Art is a blank placeholder.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Handles for the caller; Program reads everything it reports through manager.
    /// </summary>
    public Controllers controllers;
    public DirectorScript director;
    public GameManager manager;
    public GameObject prefabs;

    public static GameScene Build()
    {
        var scene = new GameScene();
        var controllers = Root("Controllers");
        scene.controllers = controllers.AddComponent<Controllers>();
        var director = Root("Director");
        scene.director = director.AddComponent<DirectorScript>();
        var managerObject = Root("GameManager");
        var manager = scene.manager = managerObject.AddComponent<GameManager>();

        var title = Root("Title");
        var logo = Child("Logo", title);
        // Each Paint call makes a new material, so the logo gets a material of its own.
        logo.AddComponent<MeshRenderer>().sharedMaterial = Paint(0.2f, 0.6f, 1);
        logo.AddComponent<Logo>();
        logo.AddComponent<Twirl>().speed = 45;

        // Prefabs: an inactive holder, so that nothing in it runs.
        var prefabs = scene.prefabs = Root("Prefabs");
        var bullet = Child("Bullet", prefabs, "PlayerBullet");
        bullet.AddComponent<SimpleBullet>();
        // Bullets get the smallest box here: 0.1 on a side, against 0.4 for the ship and 1 for
        // each mine.
        Collide(bullet, 0.1f);

        var fireballBullet = Child("FireballBullet", prefabs, "Mine");
        fireballBullet.AddComponent<FireballBullet>().lifeTime = 3;
        fireballBullet.AddComponent<MeshFilter>();
        // Kept so that the Flicker object further down is handed this same material instance.
        var spikeMaterial = fireballBullet.AddComponent<MeshRenderer>().sharedMaterial = Paint(1, 0.5f, 0);
        Collide(fireballBullet, 0.2f);

        var explosion = Child("Explosion", prefabs);
        var explosionParticles = explosion.AddComponent<ParticleSystem>();
        explosionParticles.duration = 0.5f;
        // With playOnAwake, each copy plays for the 0.5-second duration as soon as it becomes
        // active. The template never plays because Prefabs stays off.
        explosionParticles.playOnAwake = true;
        explosion.AddComponent<KillParticleSystemWhenDone>();

        var fragments = Child("Fragments", prefabs);
        fragments.AddComponent<FragmentExplosion>();
        // One material shared by all three pieces, unlike the other Paint calls, which each make
        // their own.
        var pieceMaterial = Paint(1, 1, 1);
        for (int i = 0; i < 3; i++)
        {
            var piece = Child("Piece", fragments);
            // Each piece sits 0.3 from the holder, turned 120 degrees about z per index. i = 0
            // gives (0, 0.3, 0), i = 1 about (-0.26, -0.15, 0) and i = 2 about (0.26, -0.15, 0).
            piece.transform.localPosition = Quaternion.Euler(new Vector3(0, 0, i * 120)) * new Vector3(0, 0.3f, 0);
            piece.AddComponent<MeshRenderer>().sharedMaterial = pieceMaterial;
        }

        // Tagged Seed, the tag Program's status line counts by.
        var seed = Child("Seed", prefabs, "Seed");
        seed.AddComponent<MeshRenderer>().sharedMaterial = Paint(0.5f, 1, 0.5f);
        seed.AddComponent<MineSeed>().placeVelocity = 3;

        // Built once and given as sharedMesh to every mine kind, so all four templates use one
        // mesh.
        var tetrahedron = Tetrahedron();
        // Makes one mine template under Prefabs and returns its script so that each kind can be
        // adjusted afterwards. The new() constraint is needed because AddComponent requires it.
        // Every kind shares the explosion and fragments templates and starts with a speed of 0.5.
        T Mine<T>(string name, Material material) where T : Mine, new()
        {
            var go = Child(name, prefabs, "Mine");
            Collide(go, 1);
            go.AddComponent<AudioSource>();
            go.AddComponent<MeshFilter>().sharedMesh = tetrahedron;
            go.AddComponent<MeshRenderer>().sharedMaterial = material;
            var mine = go.AddComponent<T>();
            mine.explosionPrefab = explosion;
            mine.fragmentsPrefab = fragments;
            mine.speed = 0.5f;
            go.AddComponent<SharpEdgeLineModel>().doConversion = true;
            return mine;
        }
        var tetraMine = Mine<TetraMine>("TetraMine", Paint(1, 0.2f, 0.2f));
        var fireball = Mine<Fireball>("Fireball", Paint(1, 0.6f, 0.1f));
        fireball.magnetic = false;
        fireball.fireball = false;
        fireball.bulletPrefab = fireballBullet;
        var magneticMine = Mine<MagneticMine>("MagneticMine", Paint(0.2f, 0.4f, 1));
        magneticMine.fireball = false;
        var magneticFireball = Mine<MagneticFireball>("MagneticFireball", Paint(0.8f, 0.2f, 1));
        magneticFireball.bulletPrefab = fireballBullet;

        // The game, inactive until a game starts.
        var game = Root("Game");
        var score = Child("Score", game).AddComponent<TextMeshPro>();
        var messageObject = Child("Message", game);
        // The message starts hidden; while it is disabled, Program's status shows message=-.
        messageObject.AddComponent<TextMeshPro>().enabled = false;
        var lives = Child("Lives", game);
        // Program reports lives as the number of these Life children still active.
        for (int i = 0; i < 3; i++)
            Child("Life", lives);
        var levelDone = Child("LevelDone", game);
        levelDone.AddComponent<ParticleMonitor>();
        var light = Child("Light", game);
        light.AddComponent<Light>();
        var flicker = light.AddComponent<lightFlicker>();
        flicker.A = new Color(1, 0.8f, 0.4f);
        flicker.B = new Color(1, 0.4f, 0.1f);
        Child("Flicker", game).AddComponent<Flicker>().flickerMaterials = new[] { spikeMaterial };
        var bounds = Child("Bounds", game);
        bounds.AddComponent<Collider>().size = new Vector3(6, 8, 2);
        bounds.AddComponent<WarpSpace>();
        // One transform is the parent for fired bullets, shared by the player, the cannon and the
        // manager.
        var bullets = Child("Bullets", game).transform;

        var player = Child("Player", game).AddComponent<PlayerManager>();
        // The ship, tagged Player, sits one level under the PlayerManager object, which holds it
        // as playerShip.
        var shipObject = Child("Ship", player.gameObject, "Player");
        var ship = player.playerShip = shipObject.AddComponent<PlayerShip>();
        player.bulletParent = bullets;
        Collide(shipObject, 0.4f);
        // Two separate sources, so the flying sound and the shooting sound can each play and stop
        // on their own.
        ship.flyingSound = shipObject.AddComponent<AudioSource>();
        ship.shootingSound = shipObject.AddComponent<AudioSource>();
        ship.explosionPrefab = explosion;
        ship.fragmentsPrefab = fragments;
        Child("Model", shipObject);
        var cannonObject = Child("Cannon", shipObject);
        // The cannon's forward is the ship's up, the way its nose points.
        cannonObject.transform.localRotation = Quaternion.Euler(new Vector3(-90, 0, 0));
        var cannon = ship.cannon = cannonObject.AddComponent<Cannon>();
        cannon.bulletSpeed = 6;
        cannon.maxBullets = 4;
        cannon.bulletLifetime = 1;
        cannon.bulletPrefab = bullet;
        cannon.bulletParent = bullets;
        ship.exhaustParticles = Child("Exhaust", shipObject).AddComponent<ParticleSystem>();

        var mines = Child("Mines", game).AddComponent<MineManager>();
        mines.boxWidth = 6;
        mines.firstSeedPlacingDelay = 0.5f;
        mines.delayBetweenSeeds = 0.05f;
        mines.timeBetweenMines = 0.5f;
        mines.minePrefabs = new[] { tetraMine.gameObject, fireball.gameObject, magneticMine.gameObject, magneticFireball.gameObject };
        mines.seedPrefab = seed;
        // The mine manager follows the ship's transform, not the PlayerManager's.
        mines.playerPosition = shipObject.transform;
        var sweeper = Child("Sweeper", game);
        // Switched off on its own, so activating Game later still leaves the sweeper off until
        // something turns it on.
        sweeper.SetActive(false);
        var mineSweeper = mines.mineSweeper = sweeper.AddComponent<MineSweeper>();
        mineSweeper.duration = 2;
        mineSweeper.startPosition = new Vector3(0, 0, 10);

        manager.player = player;
        manager.mines = mines;
        manager.bullets = bullets;
        // TextMessage goes on the object that already holds the TextMeshPro; Program reaches that
        // text through GetComponent on this component.
        manager.message = messageObject.AddComponent<TextMessage>();
        manager.levelDoneParticles = levelDone.AddComponent<ParticleSystem>();
        manager.scoreText = score;
        manager.playerLives = lives.AddComponent<PlayerLives>();
        // The status line reports title or game by whether this root is active.
        manager.titleScene = title;
        manager.gameScene = game;

        // Switched on in this order, so their components wake in the same order and after all the
        // wiring above. Prefabs and Game are left off.
        foreach (var root in new[] { controllers, director, managerObject, title })
            root.SetActive(true);
        return scene;
    }

    /// <summary>
    /// A new object starts active and at the root. It is switched off before anything is added to
    /// it, so adding components wakes nothing.
    /// </summary>
    static GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// SetParent keeps world position and rotation. Every parent here is still at the origin with
    /// no turn, so a new child starts with zero local position and rotation.
    /// </summary>
    static GameObject Child(string name, GameObject parent, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// A cube of side size centred on the object; in this engine it also scales with the object's
    /// world scale.
    /// </summary>
    static void Collide(GameObject go, float size) => go.AddComponent<Collider>().size = new Vector3(size, size, size);

    /// <summary>
    /// A new opaque material on each call, with alpha 1.
    /// </summary>
    static Material Paint(float r, float g, float b) => new Material { color = new Color(r, g, b) };

    // Four faces of three vertices each; a face leaves out one corner and its normal points away from it.
    static Mesh Tetrahedron()
    {
        // Alternate corners of a cube, which form a regular tetrahedron centred on the origin.
        // After halving, each edge is about 1.41 long (2.83 × 0.5).
        var corners = new[] { new Vector3(1, 1, 1), new Vector3(1, -1, -1), new Vector3(-1, 1, -1), new Vector3(-1, -1, 1) };
        // Twelve vertices rather than four, so that each face has its own flat normal. The index
        // list ends up as 0 to 11 in order.
        var mesh = new Mesh { vertices = new Vector3[12], normals = new Vector3[12], triangles = new int[12] };
        int v = 0;
        for (int face = 0; face < 4; face++)
            for (int corner = 0; corner < 4; corner++)
                if (corner != face)
                {
                    mesh.vertices[v] = corners[corner] * 0.5f;
                    // Face 0 uses corners 1, 2 and 3 and gets the normal (-0.58, -0.58, -0.58),
                    // the reverse of corner 0's direction.
                    mesh.normals[v] = corners[face].normalized * -1;
                    // The index is written before v is raised, so entry v holds v.
                    mesh.triangles[v] = v++;
                }
        return mesh;
    }
}
