/*
 * Each upgrade choice on the upgrade screen is one of these components. When it is highlighted, it
 * writes its own name and description into shared title and description text fields, and clears
 * them when it loses the highlight. When it is picked, it records its effect on the global
 * manager, plays feedback and tells the UI manager that upgrading is finished. CheckIfPurchased
 * reads the same global state back, so a caller can tell whether this option has already been
 * taken.
 */
using UnityEngine;
using TMPro;

public class UpgradeObject : MonoBehaviour
{
    [SerializeField] private string upgradeName;
    [SerializeField] [TextArea(0, 2)] private string upgradeDescription;

    /// <summary>
    /// Exactly one of these values is chosen per instance; both SelectUpgrade and CheckIfPurchased
    /// branch on it.
    /// </summary>
    public enum upgradeType { RegenHP, IncreaseAccuracy, SlowEnemyProjectiles, MovementSpeed, IncreaseMaxHP, IncreaseMaxAmmo, IncreaseFireRate, ItchyTriggerFinger };
    public upgradeType upgrade;

    [Header("Associations")]
    [SerializeField] private TextMeshProUGUI upgradeTitleField;
    [SerializeField] private TextMeshProUGUI upgradeDescField;
    [SerializeField] private ParticleSystem selectedParticles;
    [SerializeField] private AudioClip selectedSound;

    private void Awake()
    {
        // Stopped at load so the burst appears only when SelectUpgrade plays it.
        selectedParticles.Stop();
    }

    private void OnEnable()
    {
        // Each time the choice is enabled, it clears the text fields, so text left over from an
        // earlier selection does not show.
        UpgradeDeselected();
    }

    /// <summary>
    /// The title and description fields can be shared by several choices, so whichever is
    /// highlighted last decides what the player reads.
    /// </summary>
    public void UpgradeSelected()
    {
        upgradeTitleField.text = upgradeName;
        upgradeDescField.text = upgradeDescription;
    }

    public void UpgradeDeselected()
    {
        upgradeTitleField.text = string.Empty;
        upgradeDescField.text = string.Empty;
    }

    public void SelectUpgrade()
    {
        // Only one of these conditions can match. Most types just set a flag on the global
        // manager. IncreaseMaxHP instead calls the Health component on the object tagged Player,
        // and IncreaseMaxAmmo calls a method on the global manager, so neither of those two sets a
        // flag here.
        if (upgrade == upgradeType.RegenHP) GlobalManager.instance.upgrade_RegenHP = true;
        if (upgrade == upgradeType.IncreaseAccuracy) GlobalManager.instance.upgrade_IncreaseAccuracy = true;
        if (upgrade == upgradeType.SlowEnemyProjectiles) GlobalManager.instance.upgrade_SlowEnemyProjectiles = true;
        if (upgrade == upgradeType.MovementSpeed) GlobalManager.instance.upgrade_MovementSpeed = true;
        if (upgrade == upgradeType.IncreaseMaxHP) GameObject.FindGameObjectWithTag("Player").GetComponent<Health>().CallPlayerHealthIncrease();
        if (upgrade == upgradeType.IncreaseMaxAmmo) GlobalManager.instance.UpdateMaxAmmoUpgrade();
        if (upgrade == upgradeType.IncreaseFireRate) GlobalManager.instance.upgrade_IncreaseFireRate = true;
        if (upgrade == upgradeType.ItchyTriggerFinger) GlobalManager.instance.upgrade_ItchyTriggerFinger = true;

        if (selectedSound) SoundManager.PlaySFX(selectedSound, false, 0.0f, SoundManager.GetVolumeSFX() * 1f, 1f, transform.position, null, SoundDuckingSetting.DoNotDuck, 0.0f, 1f);
        selectedParticles.Play();
        // Upgrade selection ends right after one pick, so each visit to this screen takes a single
        // upgrade.
        Camera.main.GetComponent<UIManager>().Button_FinishedUpgrades();
    }


    /// <summary>
    /// Returns true only when the flag that matches this choice's own type is set. For example, a
    /// MovementSpeed choice ignores every flag except upgrade_MovementSpeed. Returns false when
    /// that flag is unset.
    /// </summary>
    public bool CheckIfPurchased()
    {
        if (upgrade == upgradeType.RegenHP && GlobalManager.instance.upgrade_RegenHP) return true;
        if (upgrade == upgradeType.IncreaseAccuracy && GlobalManager.instance.upgrade_IncreaseAccuracy) return true;
        if (upgrade == upgradeType.SlowEnemyProjectiles && GlobalManager.instance.upgrade_SlowEnemyProjectiles) return true;
        if (upgrade == upgradeType.MovementSpeed && GlobalManager.instance.upgrade_MovementSpeed) return true;
        if (upgrade == upgradeType.IncreaseMaxHP && GlobalManager.instance.upgrade_IncreaseMaxHP) return true;
        if (upgrade == upgradeType.IncreaseMaxAmmo && GlobalManager.instance.upgrade_IncreaseMaxAmmo) return true;
        if (upgrade == upgradeType.IncreaseFireRate && GlobalManager.instance.upgrade_IncreaseFireRate) return true;
        if (upgrade == upgradeType.ItchyTriggerFinger && GlobalManager.instance.upgrade_ItchyTriggerFinger) return true;
        return false;
    }
}
