/*
 * Fills a details panel from one DuckData: each numeric trait goes to both a text field and a
 * slider, and each boolean trait tints an image.
 */
using UnityEngine;
using UnityEngine.UI;

public class DuckDetails : MonoBehaviour
{
    public InputField m_life, m_size, m_agiland, m_agiwater, m_agiair,
        m_mtnrt, m_parenting, m_diseaseRst;

    public Slider m_lifeSlider, m_sizeSlider, m_agilandSlider, m_agiwaterSlider, m_agiairSlider,
    m_mtnrtSlider, m_parentingSlider, m_diseaseRstSlider;

    public Image m_plantImage, m_insectImage, m_huddleImage;

    public void Populate(DuckController.DuckData data)
    {
        // Values are written without range checks; any clamping comes from the sliders' own
        // minimum and maximum.
        m_life.text = data.Lifespan.ToString();
        m_size.text = data.Size.ToString();
        m_agiair.text = data.Agility_Air.ToString();
        m_agiland.text = data.Agility_Land.ToString();
        m_agiwater.text = data.Agility_Water.ToString();
        m_diseaseRst.text = data.DiseaseResist.ToString();
        // MutationRt is shown as a percentage, so 0.05 reads "5%", while its slider below receives
        // the raw 0.05.
        m_mtnrt.text = (data.MutationRt * 100f).ToString() + "%";
        m_parenting.text = data.Parenting.ToString();

        m_lifeSlider.value = data.Lifespan;
        m_sizeSlider.value = data.Size;
        m_agiairSlider.value = data.Agility_Air;
        m_agilandSlider.value = data.Agility_Land;
        m_agiwaterSlider.value = data.Agility_Water;
        m_diseaseRstSlider.value = data.DiseaseResist;
        m_mtnrtSlider.value = data.MutationRt;
        m_parentingSlider.value = data.Parenting;

        //Boolvalues
        if (data.Huddle)
        {
            // White marks a trait the duck has and black one it lacks; the same pattern repeats
            // for insect and plant digestion.
            m_huddleImage.color = new Color(1f, 1f, 1f);
        } else
        {
            m_huddleImage.color = new Color(0f, 0f, 0f);
        }

        if (data.InsectDigestion)
        {
            m_insectImage.color = new Color(1f, 1f, 1f);
        }
        else
        {
            m_insectImage.color = new Color(0f, 0f, 0f);
        }

        if (data.PlantDigestion)
        {
            m_plantImage.color = new Color(1f, 1f, 1f);
        }
        else
        {
            m_plantImage.color = new Color(0f, 0f, 0f);
        }
    }
}
