/*
 * On Awake, writes 1000000, formatted as "1 000 000", into the assigned text field.
 */
using TMPro;
using UnityEngine;

public class TestExtensions : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _text = null;

    private void Awake()
    {
        _text.text = 1000000.ToCurrencyString();
    }
}
