/*
 * Runs two background animations. The first is a train that crosses between two fixed x positions
 * in a random direction and loops by restarting itself when each tween completes. The second is a
 * bar that circles a small orbit every frame. The train begins only the first time the game state
 * becomes Playing.
 */
using DG.Tweening;
using UnityEngine;

public class EnvironmentController : MonoBehaviour
{
	private Vector3 leftPosition = new Vector3(-66f, 0.5f, 14f);
	private Vector3 rightPosition = new Vector3(82f, 0.5f, 14f);

    public Transform train;
    
	public Transform bar;
	private int direction;
	private float timeCounter;
	private Tween trainTween;
	void MoveTrain()
	{
		if (trainTween != null)
			trainTween.Kill();

		// Random.Range with int bounds excludes the max, so direction is 0 or 1. With 1 the train
		// starts at the left (x -66), faces 180° and heads to x 82. With 0 it starts at the right
		// and heads to x -66.
		direction = Random.Range(0, 2);

        float x;
        if (direction == 1)
        {
            train.position = leftPosition;
            train.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            x = rightPosition.x;
        }
        else
        {
            train.position = rightPosition;
            train.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            x = leftPosition.x;
        }

        // Each crossing takes 30 s after a random 2–6 s wait. OnComplete calls MoveTrain again,
        // which makes an endless loop, and the Kill at the top stops any tween still running.
        trainTween = train.DOLocalMoveX(x, 30f).SetEase(Ease.Linear).SetDelay(UnityEngine.Random.Range(2f, 6f)).OnComplete(MoveTrain);
	}

	void OnGameStateChanged()
	{
		if (GameManager.instance.gameState != GameState.Playing)
			return;
		// Only the first Playing starts the train; later ones (after each move) leave it running.
		GameManager.instance.gameStateChanged -= OnGameStateChanged;
        
        // The first run starts mid-track at x 40 and reaches x -66 in 22 s before the random loop
        // takes over.
        train.position = new Vector3(40f, 0.5f, 14f);
        trainTween = train.DOLocalMoveX(leftPosition.x, 22f).SetEase(Ease.Linear).OnComplete(MoveTrain);
	}
    

	void Start()
	{
		GameManager.instance.gameStateChanged += OnGameStateChanged;
	}

	void Update()
	{
		// The angle grows by 10 rad per second, so one lap takes about 0.63 s. The bar traces a
		// circle of radius 0.2 centred at local (0, 0.4).
		timeCounter += Time.deltaTime * 10f;
        float x = Mathf.Cos(timeCounter) * 0.2f;
		float y = 0.4f + Mathf.Sin(timeCounter) * 0.2f;
		bar.localPosition = new Vector3(x, y, 0f);
	}
}
