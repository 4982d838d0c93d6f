/*
 * Shows GameManager's combo multiplier. It subscribes to the combo events in Start and
 * unsubscribes in OnDestroy, setting the label's text and colour and playing a sound on each
 * increase.
 */
using UnityEngine;

public class Game_ComboController : MonoBehaviour
{

    [SerializeField] private UILabel _comboDisplay;
    [SerializeField] private AudioClip _Audio_MultiUP;

    private Color[] _colorCombo = { Color.white, Color.green, Color.blue, Color.magenta, Color.red , Color.black};

    private AudioSource _as;

    private void PlaySound(AudioClip _c)
    {
        if (_as.isPlaying)
        {
            _as.Stop();
        }

        _as.clip = _c;
        _as.Play();
    }

    void Start()
    {
        _as = GetComponent<AudioSource>();
        GameManager.Instance.Action_ComboDecrease += onComboDecrease;
        GameManager.Instance.Action_ComboIncrease += onComboIncrease;
    }

    void OnDestroy()
    {
        GameManager.Instance.Action_ComboDecrease -= onComboDecrease;
        GameManager.Instance.Action_ComboIncrease -= onComboIncrease;
    }

    private void onComboIncrease(byte combo_Lvl)
    {
        _comboDisplay.text = "x" + combo_Lvl;

        // Combo levels are 2 to 5 and 10; mapping 10 to 6 keeps the index in range, so x2 to x5
        // get green, blue, magenta and red, and x10 gets black.
        if (combo_Lvl == 10)
            combo_Lvl = 6;

        _comboDisplay.color = _colorCombo[combo_Lvl - 1];

        PlaySound(_Audio_MultiUP);
    }

    private void onComboDecrease()
    {
        _comboDisplay.text = "x1";
        _comboDisplay.color = _colorCombo[0];
    }

}
