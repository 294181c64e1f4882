/*
 * Animates a heart icon and a health bar from a health value. Both tween toward their dead scales
 * in proportion to the remaining share of PlayerProfile.health, and the heart pulses from its
 * current scale to that scale times beatScale. Awake records the full-health scales that later
 * updates measure from. Reset restores the full display, and UpdateHealth stops the beat and
 * starts the shrink tweens.
 */
using UnityEngine;

public class HeartHealth : MonoBehaviour {

    public static HeartHealth activeInstance;

    public UISprite frontHeartSprite;
    public Transform frontHeart;
    public TweenScale heartBeatTween;
    public TweenScale shrinkTween;

    public TweenScale barTween;
    public Transform healthBarSprite;

    public Vector3 deadScale;
    public Vector3 barDeadScale;

    public float beatScale;

    public Transform barBackgroundSprite;
    public Transform barShadowSprite;
    public Transform barSegmentsSprite;
    public Transform barFrameSprite;

    private Vector3 originalScale;
    private Vector3 originalBarScale;

    private int health;
    private UISlicedSprite barSprite;

    void Awake()
    {
        activeInstance = this;

        originalScale = frontHeart.localScale;
        barSprite = healthBarSprite.GetComponent<UISlicedSprite>();

        UpdateBarScale();

        Vector3 newScale = originalScale;
        newScale *= beatScale;
        heartBeatTween.to = newScale;
    }

    private void UpdateBarScale()
    {
        // The bar width grows with the health cap at two units per point, so a cap of 100 gives
        // 200.
        int newScale = PlayerProfile.health * 2;
        UpdateTransform(newScale, barBackgroundSprite);
        UpdateTransform(newScale, barShadowSprite);
        UpdateTransform(newScale, barSegmentsSprite);
        UpdateTransform(newScale, barFrameSprite);
        UpdateTransform(newScale, healthBarSprite);

        // This is captured after resizing, so it is the full-health bar scale that UpdateHealth
        // interpolates toward.
        originalBarScale = healthBarSprite.localScale;
    }

    private void UpdateTransform(int newScale, Transform sprite)
    {
        Vector3 localScale = sprite.localScale;
        // Only the part of x below 100 is kept and the new width is added to it, so an x of 260
        // with a newScale of 300 becomes 360.
        float valueScale = (localScale.x % 100);
        localScale.x = newScale + valueScale;
        sprite.localScale = localScale;
    }

    public void Reset(int health)
    {
        frontHeartSprite.alpha = 1f;
        barSprite.alpha = 1f;

        this.health = health;
        // The bar may have been shrunk by damage, so it is restored to its full width first.
        healthBarSprite.localScale = originalBarScale;
        UpdateBarScale();

        heartBeatTween.enabled = false;

        frontHeart.localScale = originalScale;
        StartHeartBeat();
    }

    public void UpdateHealth(int newHealth) 
    {
        health = newHealth;

        Vector3 newHeartScale;
        Vector3 newBarScale;
        if ( health < 0 )
        {
            health = 0;
            newHeartScale = deadScale;
            newBarScale = barDeadScale;
        } 
        else 
        {
            // Values above the cap are clamped, and a heart hidden at death is shown again.
            if (health > PlayerProfile.health)
                health = PlayerProfile.health;
            if(frontHeartSprite.alpha == 0)
                frontHeartSprite.alpha = 1f;

            // This is the fraction of the cap: 30 of 120 gives 0.25, which places the heart and
            // bar a quarter of the way from their dead scales to full.
            float percentage = (float)health / PlayerProfile.health;

            Vector3 heartRange = originalScale - deadScale;
            newHeartScale = deadScale + heartRange * percentage;

            Vector3 barRange = originalBarScale - barDeadScale;
            newBarScale = originalBarScale;
            // Only the bar's x is interpolated; y and z keep their full-health values.
            newBarScale.x = barDeadScale.x + barRange.x * percentage;
        }
        
        heartBeatTween.enabled = false;

        // Both tweens start from the current on-screen scale, so a change arriving mid-animation
        // continues from where the display is.
        barTween.from = healthBarSprite.localScale;
        barTween.to = newBarScale;
        barTween.Reset();
        barTween.Play(true);

        shrinkTween.from = frontHeart.localScale;
        shrinkTween.to = newHeartScale;
        shrinkTween.Reset();
        shrinkTween.Play(true);
    }

    private void ShrinkTweenFinished()
    {
        if (health <= 0)
        {
            frontHeartSprite.alpha = 0f;
            barSprite.alpha = 0f;

            return;
        } 
        else 
        {
            StartHeartBeat();
        }
    }

    private void StartHeartBeat()
    {
        // The beat starts from whatever scale the heart has now, so a shrunken heart pulses around
        // its smaller size.
        Vector3 currentScale = frontHeart.localScale;
        heartBeatTween.from = currentScale;
        currentScale *= beatScale;
        heartBeatTween.to = currentScale;
        heartBeatTween.Reset();
        heartBeatTween.enabled = true;
        heartBeatTween.Play(true);
    }
}
