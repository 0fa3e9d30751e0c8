using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of the game scene: it builds the objects that the editor's scene holds. Art is
/// blank placeholders.
/// </summary>
public static class Scene2
{
    public static Personagem player;
    public static GameObject key, door, fundo;
    public static Image icone;
    public static AIController ai;
    public static GameObject husband;

    public static void Build()
    {
        House();
        Track(4);
        Husband();
    }

    /// <summary>
    /// A room from (-5, -4) to (5, 4) walled with "Parede", the door in the right wall at (5.5, 0),
    /// the key at (3, 2), the player at the centre.
    /// </summary>
    public static Personagem House()
    {
        new GameObject("Main Camera") { tag = "MainCamera" }.transform.position = new Vector3(0, 0, -10);
        Box("Parede", "Parede", -5.5f, 0, 1, 10, false);
        Box("Parede", "Parede", 0, 4.5f, 12, 1, false);
        Box("Parede", "Parede", 0, -4.5f, 12, 1, false);
        Box("Parede", "Parede", 5.5f, 2.75f, 1, 3.5f, false);
        Box("Parede", "Parede", 5.5f, -2.75f, 1, 3.5f, false);
        // The locked door is a wall; its wider "Porta" trigger is what the player touches.
        GameObject doorPivot = Box("PivotPorta", "Parede", 5.5f, 0, 1, 2, false);
        door = Box("Porta", "Porta", 5.5f, 0, 1.6f, 2, true);
        door.transform.SetParent(doorPivot.transform);
        key = Box("Chave", "Chaves", 3, 2, 1, 1, true);
        fundo = new GameObject("Fundo");
        fundo.AddComponent<Renderer>();
        icone = new GameObject("IconeChave").AddComponent<Image>();
        icone.enabled = false;

        player = Box("Personagem", "Player", 0, 0, 1, 1, false).AddComponent<Personagem>();
        player.image = new GameObject("Interacao").AddComponent<Image>();
        player.inteAcoes = Enumerable.Range(0, 7).Select(i => new Sprite { name = "inteAcoes[" + i + "]" }).ToArray();
        player.doorPosition = doorPivot;
        player.keyPosition = key;
        Engine.SetField(player, "personControler", player.gameObject.AddComponent<Animator>());
        Engine.SetField(player, "interacoes", new GameObject("Canvas").AddComponent<Canvas>());
        Engine.SetField(player, "velocidade", 5);
        Engine.SetField(player, "fundo", fundo.transform);
        Engine.SetField(player, "efeito_sonoro", Engine.Prefab(new GameObject("SomPorta")));
        Engine.SetField(player, "efeito_sonoro_chave", Engine.Prefab(new GameObject("SomChave")));
        Engine.SetField(player, "icone", icone);
        Side("esq", -0.5f, 0, 0.2f, 0.8f);
        Side("dir", 0.5f, 0, 0.2f, 0.8f);
        Side("cima", 0, 0.5f, 0.8f, 0.2f);
        Side("baixo", 0, -0.5f, 0.8f, 0.2f);
        return player;
    }

    /// <summary>
    /// A walled ring of track from (15, -10) to (45, 10) around a block from (22, -3) to (38, 3),
    /// on layer "Walls", with checkpoints 1 to 4 along it; ghosts spawn at (18.5, -5) facing up.
    /// </summary>
    public static AIController Track(int pods)
    {
        int walls = LayerMask.NameToLayer("Walls");
        Box("Wall", "Walls", 14.5f, 0, 1, 22, false).layer = walls;
        Box("Wall", "Walls", 45.5f, 0, 1, 22, false).layer = walls;
        Box("Wall", "Walls", 30, 10.5f, 32, 1, false).layer = walls;
        Box("Wall", "Walls", 30, -10.5f, 32, 1, false).layer = walls;
        Box("Wall", "Walls", 30, 0, 16, 6, false).layer = walls;
        Box("Checkpoint", "Checkpoint", 18.5f, 6.5f, 2, 2, true).AddComponent<CheckPointsController>().cPID = 1;
        Box("Checkpoint", "Checkpoint", 41.5f, 6.5f, 2, 2, true).AddComponent<CheckPointsController>().cPID = 2;
        Box("Checkpoint", "Checkpoint", 41.5f, -6.5f, 2, 2, true).AddComponent<CheckPointsController>().cPID = 3;
        Box("Checkpoint", "Checkpoint", 18.5f, -6.5f, 2, 2, true).AddComponent<CheckPointsController>().cPID = 4;

        GameObject ghost = Box("Ghost", "Ghost", 0, 0, 1, 1, true);
        ghost.AddComponent<Rigidbody2D>();
        ghost.AddComponent<EnemyController1>();
        new GameObject("Sprite").AddComponent<EnemySpriteController>().transform.SetParent(ghost.transform);
        GameObject ghostCreator = new GameObject("GhostCreator");
        ghostCreator.transform.position = new Vector3(18.5f, -5, 0);

        ai = new GameObject("AIController") { tag = "AIController" }.AddComponent<AIController>();
        ai.n_pods = pods;
        ai.Ghost = Engine.Prefab(ghost);
        ai.GhostCreator = ghostCreator;
        return ai;
    }

    /// <summary>
    /// The husband at (-2, -2) beside the player, and a goal outside the house at (9, -5).
    /// </summary>
    public static GameObject Husband()
    {
        husband = new GameObject("Husband") { tag = "Husband" };
        husband.transform.position = new Vector3(-2, -2, 0);
        husband.AddComponent<Rigidbody2D>();
        husband.AddComponent<HusbandController>();
        new GameObject("Sprite").AddComponent<HusbandSpriteController>().transform.SetParent(husband.transform);
        new GameObject("Goal") { tag = "Goals" }.transform.position = new Vector3(9, -5, 0);
        return husband;
    }

    /// <summary>
    /// One line of the game's state.
    /// </summary>
    public static string Status()
    {
        string[] animations = { "Parado", "Andar_Frente", "Andar_Costas", "Andar_Esquerda", "Andar_Direita" };
        Vector3 p = player.transform.position, h = husband.transform.position;
        return string.Format("t={0:F2} player=({1:F2}, {2:F2}) {3} prompt={4} key={5} door={6} generation={7} ghosts={8} husband=({9:F2}, {10:F2})",
            Time.time, p.x, p.y, animations.FirstOrDefault(player.GetComponent<Animator>().GetBool) ?? "-",
            player.image.color.a > 0 ? player.image.sprite.name : "-", key ? "on-floor" : "taken", door && door.activeSelf ? "shut" : "open",
            ai.GetTimesRessurect(), GameObject.FindGameObjectsWithTag("Ghost").Length, h.x, h.y);
    }

    static GameObject Box(string name, string tag, float x, float y, float width, float height, bool isTrigger)
    {
        GameObject box = new GameObject(name) { tag = tag };
        box.transform.position = new Vector3(x, y, 0);
        BoxCollider2D collider = box.AddComponent<BoxCollider2D>();
        collider.size = new Vector2(width, height);
        collider.isTrigger = isTrigger;
        return box;
    }

    /// <summary>
    /// A trigger on one side of the player that sets that side's flag.
    /// </summary>
    static void Side(string flag, float x, float y, float width, float height)
    {
        GameObject side = Box("Colisao_" + flag, "Untagged", player.transform.position.x + x, player.transform.position.y + y, width, height, true);
        side.transform.SetParent(player.transform);
        Colisao colisao = side.AddComponent<Colisao>();
        colisao.personcol = player;
        Engine.SetField(colisao, flag, true);
    }
}
