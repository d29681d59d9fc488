using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DuckTests
{
    static DuckController.DuckData Data(int lifespan)
    {
        return new DuckController.DuckData
        {
            Lifespan = lifespan, MutationRt = 0.1f, Size = 3, Agility_Land = 4, Agility_Water = 6,
            Agility_Air = 2, DiseaseResist = 5, Parenting = 7, Huddle = true,
            Priorities = new[] { 0, 1, 2, 3 }, Selection = new[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 },
        };
    }

    [Fact]
    public void ADuckAtTheEndOfItsLifeIsKilledAndLeavesTheScene()
    {
        TestGame.Reset();
        TestGame.Settings();
        SimulationManager manager = TestGame.Add<SimulationManager>("SimulationManager");
        GameObject go = new GameObject("Duck");
        go.SetActive(false);
        go.tag = "Duck";
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        go.AddComponent<CircleCollider2D>();
        DuckController duck = go.AddComponent<DuckController>();
        duck.SpecialDuckAnims = new AnimatorOverrideController[8];
        duck.m_data = Data(1);
        duck.m_manager = manager;
        go.SetActive(true);

        duck.Tick();

        Assert.True(duck.m_isKilled);
        Assert.False(go.activeInHierarchy);
        Assert.Empty(Physics2D.OverlapCircleAll(new Vector2(0f, 0f), 1f));
    }

    [Fact]
    public void OpenDuckDetailsFillsThePanel()
    {
        TestGame.Reset();
        SimulationManager manager = TestGame.Add<SimulationManager>("SimulationManager");
        DuckDetails details = TestGame.Add<DuckDetails>("DuckDetails");
        details.gameObject.SetActive(false);
        Transform panel = details.transform;
        details.m_life = TestGame.Add<InputField>("Life", panel);
        details.m_size = TestGame.Add<InputField>("Size", panel);
        details.m_agiland = TestGame.Add<InputField>("AgiLand", panel);
        details.m_agiwater = TestGame.Add<InputField>("AgiWater", panel);
        details.m_agiair = TestGame.Add<InputField>("AgiAir", panel);
        details.m_mtnrt = TestGame.Add<InputField>("Mutation", panel);
        details.m_parenting = TestGame.Add<InputField>("Parenting", panel);
        details.m_diseaseRst = TestGame.Add<InputField>("Disease", panel);
        Slider[] sliders = new Slider[8];
        for (int i = 0; i < 8; i++)
        {
            sliders[i] = TestGame.Add<Slider>("Slider" + i, panel);
            sliders[i].maxValue = 20f;
        }
        details.m_lifeSlider = sliders[0];
        details.m_sizeSlider = sliders[1];
        details.m_agilandSlider = sliders[2];
        details.m_agiwaterSlider = sliders[3];
        details.m_agiairSlider = sliders[4];
        details.m_mtnrtSlider = sliders[5];
        details.m_parentingSlider = sliders[6];
        details.m_diseaseRstSlider = sliders[7];
        details.m_plantImage = TestGame.Add<Image>("Plant", panel);
        details.m_insectImage = TestGame.Add<Image>("Insect", panel);
        details.m_huddleImage = TestGame.Add<Image>("Huddle", panel);
        manager.m_duckDetails = details;
        manager.m_duckDetailsImage = TestGame.Add<Image>("DuckImage", panel);
        Sprite sprite = new Sprite();

        manager.OpenDuckDetails(Data(5), sprite);

        Assert.True(details.gameObject.activeSelf);
        Assert.Equal("5", details.m_life.text);
        Assert.Equal("6", details.m_agiwater.text);
        Assert.Equal("10%", details.m_mtnrt.text);
        Assert.Equal(7f, details.m_parentingSlider.value);
        Assert.Equal(new Color(1f, 1f, 1f), details.m_huddleImage.color);
        Assert.Equal(new Color(0f, 0f, 0f), details.m_plantImage.color);
        Assert.Same(sprite, manager.m_duckDetailsImage.sprite);
    }
}
