using System;
using Mimenia.SDK.Entities;
using UnityEngine;

public class Camelcade : Vehicle, IEntityView, IClickable
{
	bool isSpeedUp = false;

	[NonSerialized]
	public EntityCamelcadeStation Owner;
	[Tooltip("Обычная скорость")]
	[SerializeField]
	private float defaultSpeed = 1f;
	[SerializeField][Tooltip("Скорость при возвращении за кристаллы")]
	private float speedUpSpeed = 0.5f;

	public Carriage[] Carriages;

	/// <summary>
	/// Инициализация компонента
	/// </summary> 
	/// <param name="_base">Экземпляр класса, которому принадлежит компонент</param>
	/// <param name="_data">Данные дива</param>
	public void Init(EntityBase _base, EntityData _data)
	{
		Owner = _base as EntityCamelcadeStation;
		ToggleWiggle(false);
		if (Owner == null) return;

		// A negative cooldown starts the carriages with colliders off.
		if (Owner.Cooldown < 0) SetCarriegesCollider(false);

		// Drops handlers from an earlier Init so each completion reaches the station once.
		Owner.Unsuscribe();
		for (var i = 0; i < Carriages.Length; i++)
		{
			Carriages[i].OnComplete += Owner.OnComplete;
		}

		if (Owner != null)
			Owner.OnGenerate += () =>
			{
				for (var i = 0; i < Carriages.Length; i++)
				{
					// Assumes the request array is at least as long as Carriages; a shorter one
					// throws here.
					Carriages[i].Init(Owner.GetRequests()[i]);
				}
			};

	}

	/// <summary>
	/// Базовый метод уничтожения компонента
	/// </summary>
	protected void OnDestroy()
	{
		onReturnOnce = null;

		if (Owner == null || Carriages == null)
			return;

		foreach (var c in Carriages)
			c.OnComplete -= Owner.OnComplete;

		StopAllCoroutines();
	}

	/// <summary>
	/// Старт метод
	/// </summary>
	protected override void Start()
	{ }

	/// <summary>
	/// Отправка на задание
	/// </summary>
	/// <param name="_onReturn">Обработчик собятия возвращения</param>
	public override void Send(EventHandler _onReturn = null)
	{
		if (!available || !unlocked)
		{
			return;
		}

		IsGoingBack = true;
		onReturnOnce = _onReturn;
		speed = defaultSpeed;
		isSpeedUp = false;
		SetCarriagesScale(1);
		SetDefaultPosition();
		Set(path.reverseNodes);
	}

	/// <summary>
	/// Вернуть
	/// </summary>
	/// <param name="_onReturn">Обработчик собятия возвращения</param>
	/// <param name="_speedUp">Вернуть со скоростью ускорения?</param>
	public void Summon(EventHandler _onReturn = null, bool _speedUp = false)
	{
		// Recalling does nothing if the caravan is already here or locked.
		if (available || !unlocked) return;

		onReturnOnce = _onReturn;
		IsGoingBack = false;

		isSpeedUp = _speedUp;

		iTween.Stop(gameObject);
		// The return trip always starts from the first path node, wherever an earlier tween
		// stopped.
		transform.position = path[0];
		// The speed-up speed is the smaller default, so a gem recall moves slower than a normal
		// return.
		speed = _speedUp ? speedUpSpeed : defaultSpeed;
		SetCarriagesScale(-1);
		Set(path.nodes);
	}

	/// <summary>
	/// Установить последовательность пути
	/// </summary>
	/// <param name="_currentPath">Последовательность пути</param>
	protected override void Set(Transform[] _currentPath)
	{
		iTween.Stop(gameObject);
		PathBegin();

		float time = 0;
		// The tween time covers every segment of the path; time / speed gives the seconds.
		for (int i = 1; i < _currentPath.Length; i++)
			time += Vector3.Distance(_currentPath[i].position, _currentPath[i - 1].position);

		iTween.MoveTo(gameObject, iTween.Hash(
				"path", _currentPath,
				"time", time / speed,
				"looktime", .5f,
				"easetype", iTween.EaseType.linear,
				"oncomplete", "PathDone"));
	}

	/// <summary>
	/// Базовый метод завершения пути
	/// </summary>
	protected override void PathDone()
	{
		// Only an inbound path makes the caravan available; finishing a send leaves it away.
		available = !IsGoingBack;
		if (available)
		{
			OnReturn();

			SetCarriegesCollider(true);
			SetCarriagesScale(1);
		}
	}

	/// <summary>
	/// Базовый метод начала пути
	/// </summary>
	protected override void PathBegin()
	{
		SetCarriegesCollider(false);
		base.PathBegin();
	}

	/// <summary>
	/// Задать позицию по умолчанию
	/// </summary>
	public void SetDefaultPosition()
	{
		transform.position = path[path.count - 1];
	}

	private void SetCarriegesCollider(bool _enable)
	{
		foreach (var t in Carriages)
		{
			t.MyCollider.enabled = _enable;
			t.Go(isSpeedUp);
		}
	}

	public void InitCarriages()
	{
		if (!unlocked)
		{
			foreach (var carriage in Carriages)
				carriage.Clear();

			return;
		}

		int i = 0;
		var count = Carriages.Length;
		foreach (var request in Owner.GetRequests())
		{
			if (i < count)
			{
				Carriages[i].Init(request);
				i++;
			}
		}
	}

	private void SetCarriagesScale(int _scale)
	{
		foreach (var c in Carriages)
			c.SetScale(new Vector3(_scale * 0.6f, 0.6f, 0.6f));
	}

	#region IClickable implementation

	public void OnTap()
	{
		if (Owner != null)
		{
			Owner.TakeRewards();
		}
	}

	#endregion
}
