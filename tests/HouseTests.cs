/*
 * Checks the start button and the house scene: walking and its animations, wall flags, the key and
 * its prompt, and the door with and without the key. Positions follow from 5 units a second at
 * 0.02 s a frame, or 0.1 a frame, as long as no wall is met.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HouseTests : SceneTest
{
    static readonly string[] animations = { "Parado", "Andar_Frente", "Andar_Costas", "Andar_Esquerda", "Andar_Direita" };

    [Fact]
    public void StartReadsTheBundleAndLoadOpensItsFirstScene()
    {
        GameObject menu = new GameObject("Menu");
        BotaoIniciar button = menu.AddComponent<BotaoIniciar>();
        Frames(1);
        button.load();
        Assert.Equal("Assets/Scenes/Scene2.unity", SceneManager.GetActiveScene().path);
        Assert.False(menu);
    }

    [Theory]
    [InlineData(1, 0, "Andar_Direita")]
    [InlineData(-1, 0, "Andar_Esquerda")]
    [InlineData(0, 1, "Andar_Costas")]
    [InlineData(0, -1, "Andar_Frente")]
    [InlineData(1, 1, "Andar_Costas")]
    [InlineData(0, 0, "Parado")]
    public void WalkingMovesByAxisTimesVelocidadeAndSetsTheMatchingAnimation(float h, float v, string animation)
    {
        Personagem player = Scene2.House();
        GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
        Frames(10, h, v);
        // 10 frames of 0.02 s at velocidade 5 move one unit an axis.
        Assert.Equal(h, player.transform.position.x, 3);
        Assert.Equal(v, player.transform.position.y, 3);
        Assert.Equal(new Vector3(0, 0, -10), camera.transform.position - player.transform.position);
        // Exactly one animation flag is set; the diagonal (1, 1) sets Andar_Costas alone.
        Assert.All(animations, a => Assert.Equal(a == animation, player.GetComponent<Animator>().GetBool(a)));
    }

    [Fact]
    public void AWallBlocksOnlyTheSideThatTouchesItAndLeavingItClearsAllFour()
    {
        Personagem player = Scene2.House();
        // Sixty frames would carry the player 6 to the left, but the wall stops it near -4.5 and
        // sets esq alone.
        Frames(60, -1, 0);
        float x = player.transform.position.x;
        Assert.InRange(x, -4.6f, -4.4f);
        Assert.True(player.esq);
        Assert.False(player.dir || player.cima || player.baixo);

        // Pushing into the wall keeps x fixed while the free axis still moves 5 × 0.1 = 0.5.
        Frames(5, -1, 1);
        Assert.Equal(x, player.transform.position.x);
        Assert.Equal(0.5f, player.transform.position.y, 3);

        // Although set by hand, cima is still cleared on leaving the wall, along with the other
        // three.
        player.cima = true;
        Frames(5, 1, 0);
        Assert.True(player.transform.position.x > x);
        Assert.False(player.esq || player.dir || player.cima || player.baixo);
    }

    [Fact]
    public void TouchingTheKeyShowsThePromptForTwoSecondsAndITakesIt()
    {
        Personagem player = Scene2.House();
        // Thirty frames right and twenty up take the player to about (3, 2), onto the key.
        Frames(30, 1, 0);
        Frames(20, 0, 1);
        Assert.Equal(1, player.image.color.a);
        Assert.Same(player.inteAcoes[6], player.image.sprite);

        Frames(1, pressI: true);
        Assert.True(Scene2.icone.enabled);
        Assert.False(Scene2.key);
        // A hundred frames, or 2 s, after the press, the prompt has faded out.
        Frames(100);
        Assert.Equal(0, player.image.color.a);
    }

    [Fact]
    public void WithoutTheKeyTheDoorPromptsAndStaysShut()
    {
        Personagem player = Scene2.House();
        Frames(60, 1, 0);
        Assert.Same(player.inteAcoes[6], player.image.sprite);

        Frames(1, pressI: true);
        Assert.Same(player.inteAcoes[1], player.image.sprite);
        // After 110 more frames the prompt has moved on to inteAcoes[2], and the door is still
        // active.
        Frames(110);
        Assert.Same(player.inteAcoes[2], player.image.sprite);
        Assert.True(Scene2.door.activeSelf);
        Assert.InRange(player.transform.position.x, 4.4f, 4.6f);
    }

    [Fact]
    public void WithTheKeyTheDoorOpens()
    {
        Personagem player = Scene2.House();
        Frames(30, 1, 0);
        Frames(20, 0, 1);
        Frames(1, pressI: true);
        // With the key taken, the player comes back down to y 0 and then walks right into the
        // door.
        Frames(20, 0, -1);
        Frames(20, 1, 0);
        Assert.False(Scene2.door.activeSelf);
        Assert.False(Scene2.fundo);
        Assert.False(Scene2.icone.enabled);
        Frames(30, 1, 0);
        Assert.True(player.transform.position.x > 6);
    }
}
