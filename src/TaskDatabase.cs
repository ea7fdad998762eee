/*
 * Stores quest task definitions and answers queries over them: typed lookup by id, filtering by
 * one or several quest categories, and finding the tasks whose request list contains a given item.
 * Each query reads the inherited entries list and casts every entry to TaskData, so an entry of
 * any other type makes the cast throw. The nested CategorySettings and CurrencyReward classes are
 * serializable holders of formula expressions that configure how orders and rewards of a category
 * are priced and sized. This class stores those formulas but evaluates none of them.
 */
using System;
using Mimenia.SDK.Quests;
using System.Collections.Generic;
using UnityEngine;

public class TaskDatabase : Database
{
	/// <summary>
	/// Formula sets, each tagged by its own Category field; nothing here checks that categories are
	/// unique or searches the list.
	/// </summary>
	public List<CategorySettings> Settings = new List<CategorySettings>();

	public TaskDatabase()
	{
	}

	/// <summary>
	/// Hides the base indexer so callers get TaskData without a cast. The id lookup itself is done
	/// by the base class, and an entry of another type makes the cast throw InvalidCastException.
	/// </summary>
	public new TaskData this[int id]
	{
		get
		{
			return (TaskData)base[id];
		}
	}

	/// <summary>
	/// Returns a new list, possibly empty, of the entries whose Category equals cat. A call with
	/// exactly one category binds here rather than to the params overload.
	/// </summary>
	public List<DatabaseEntry> GetByCategory(QuestType cat)
	{
		return entries.FindAll(delegate(DatabaseEntry e)
		{
			return ((TaskData)e).Category == cat;
		});
	}

	/// <summary>
	/// Matches entries whose Category is any of the given ones, so an empty argument list yields an
	/// empty result. Elements stay typed as DatabaseEntry, so callers must cast again.
	/// </summary>
	public List<DatabaseEntry> GetByCategory(params QuestType[] cat)
	{
		return entries.FindAll(delegate(DatabaseEntry e)
		{
			return cat.Contains(((TaskData)e).Category);
		});
	}

	/// <summary>
	/// Collects, in entry order, every task whose request list contains the item, calling GetItems
	/// once per task. It returns an empty list when no task matches.
	/// </summary>
	public List<TaskData> GetProducers(ItemData _item)
	{
		List<TaskData> _result = new List<TaskData>();
		foreach (TaskData entry in this.entries)
		{
			if( entry.RequestList.GetItems().Contains( _item ) )
			{
				_result.Add( entry );
			}
		}
		return _result;
	}
	/// <summary>
	/// Static access point that forwards to DataManager.tasks and returns whatever that holds.
	/// </summary>
	public static TaskDatabase instance
	{
		get
		{
			return DataManager.tasks;
		}
	}
	/// <summary>
	/// Maps a raw byte to a category name through an enum cast. A byte that is not a defined
	/// QuestType value yields its digits instead, e.g. an undefined 200 gives "200".
	/// </summary>
	public override string GetCategory(byte _index)
	{
		return ((QuestType)_index).ToString();
	}

	/// <summary>
	/// Formulas that shape the orders of one category. With the default TaskPrice and L=1, R=1, the
	/// price is 50 + 25*(1*3 + 1^1.3) = 50 + 25*4 = 150. TaskSize at L=1 gives 3 + 0.5*1 = 3.5.
	/// TaskItemCount with PF=100, S=1, SF=4, P=10 gives 100*1/(4*10) = 2.5.
	/// </summary>
	[Serializable]
	public class CategorySettings
	{
		/// <summary>
		/// Ссылка на категорию заказа, для которого настраиваются параметы.
		/// </summary>
		public QuestType Category;

		/// <summary>
		/// Формула для расчета цены заказа.
		/// </summary>
		[ExpressionArgument( "L", 1f, "Уровень игрока" )]
		[ExpressionArgument( "R", 1f, "Фиксированная для данного заказа случайная величина." )]
		public Expression TaskPrice = new Expression( "50 + 25*(R*3+L^1.3)" );
		
		/// <summary>
		/// Формула для расчета размера заказа (количества разнородных товаров).
		/// </summary>
		[ExpressionArgument( "L", 1f, "Уровень игрока" )]
		[ExpressionArgument( "R", 1f, "Фиксированная для данного заказа случайная величина." )]
		public Expression TaskSize = new Expression("3 + 0.5*(L^0.5)");
		
		/// <summary>
		/// формула для расчета максимального количества различных позиций (если они различаются).
		/// </summary>
		[ExpressionArgument( "L", 1f, "Уровень игрока" )]
		[ExpressionArgument( "R", 1f, "Фиксированная для данного заказа случайная величина." )]
		public Expression TaskPositionsMax = new Expression("4");

		/// <summary>
		/// Формула для расчета количества товаров в заказе.
		/// </summary>
		[ExpressionArgument( "SF", 4f, "Общее количество места в заказе" )]
		[ExpressionArgument( "S", 1f, "Место, занимаемое данным товаром в заказе" )]
		[ExpressionArgument( "PF", 100f, "Ориентировачная стоимость всего заказа" )]
		[ExpressionArgument( "P", 10f, "Цена текущего товара" )]
		[ExpressionArgument( "E", 10f, "Опыт текущего товара" )]
		[ExpressionArgument( "l", 1f, "Уровень товара" )]
		[ExpressionArgument( "R", 1f, "Фиксированная для данного заказа случайная величина." )]
		[ExpressionArgument( "L", 1f, "Уровень игрока" )]
		public Expression TaskItemCount = new Expression("PF * S / (SF * P)");

		/// <summary>
		/// Формула для расчета цены единицы товара.
		/// </summary>
		[Tooltip("Расчетная цена единицы товара. Нестандартные значения могут увеличить или уменьшить количество товаров в заказе в обход оптимизации цены.")]
		[ExpressionArgument( "S", 1f, "Место, занимаемое данным товаром в заказе" )]
		[ExpressionArgument( "P", 10f, "Цена текущего товара" )]
		[ExpressionArgument( "E", 10f, "Опыт текущего товара" )]
		[ExpressionArgument( "l", 1f, "Уровень товара" )]
		[ExpressionArgument( "R", 1f, "Фиксированная для данного заказа случайная величина." )]
		[ExpressionArgument( "L", 1f, "Уровень игрока" )]
		public Expression TaskPositionPrice = new Expression(string.Empty);

		/// <summary>
		/// Формула для расчета веса (вероятности появляния) для выбора случайного товара, если позицией верхнего уровня не выбран предмет конкретный
		/// </summary>
		[Tooltip("Общая формула для расчета веса товара при выборе случаного из списка. Её задание может вызывать подтормаживания.")]
		[ExpressionArgument( "W", 1f, "Вес товара" )]
		[ExpressionArgument( "C", 1f, "Количество данного товара на складе" )]
		[ExpressionArgument( "L", 1f, "Уровень игрока" )]
		[ExpressionArgument( "l", 1f, "Уровень товара" )]
		public Expression TaskWeightFormula = new Expression(string.Empty);
		
		/// <summary>
		/// Параметры для доплаты иными валюта запроса.
		/// </summary>
		public List<CurrencyReward> CurrencyRewards = new List<CurrencyReward>();

		/// <summary>
		/// The default drop chance grows with R: R=0 gives 0.25 and R=1 gives 0.5.
		/// </summary>
		[ExpressionArgument( "P", 65f, "Общая цена заказа." )]
		[ExpressionArgument( "PF", 75f, "Расчетная цена заказа." )]
		[ExpressionArgument( "L", 1f, "Уровень игрока" )]
		[ExpressionArgument( "R", 1f, "Фиксированная для данного заказа случайная величина." )]
		public Expression ItemDropProbability = new Expression("0.25 + R*0.25");
		/// <summary>
		/// The default reward size at R=1 is 2 + 1*2 = 4.
		/// </summary>
		[ExpressionArgument( "L", 1f, "Уровень игрока" )]
		[ExpressionArgument( "R", 1f, "Фиксированная для данного заказа случайная величина." )]
		public Expression RewardSize = new Expression("2 + R * 2");
		/// <summary>
		/// The default is a constant single position, whatever the values of L and R.
		/// </summary>
		[ExpressionArgument( "L", 1f, "Уровень игрока" )]
		[ExpressionArgument( "R", 1f, "Фиксированная для данного заказа случайная величина." )]
		public Expression RewardPositionsMax = new Expression("1");
		
		/// <summary>
		/// Takes the same eight arguments as TaskItemCount, but the default formula ignores all of
		/// them and yields 1.
		/// </summary>
		[ExpressionArgument( "L", 1f, "Уровень игрока" )]
		[ExpressionArgument( "R", 1f, "Фиксированная для данного заказа случайная величина." )]
		[ExpressionArgument( "l", 1f, "Уровень товара" )]
		[ExpressionArgument( "P", 10f, "Цена текущего товара" )]
		[ExpressionArgument( "PF", 100f, "Ориентировачная стоимость всего заказа" )]
		[ExpressionArgument( "S", 1f, "Место, занимаемое данным товаром в заказе" )]
		[ExpressionArgument( "SF", 4f, "Общее количество места в заказе" )]
		[ExpressionArgument( "E", 10f, "Опыт текущего товара" )]
		public Expression RewardItemCount = new Expression("1");
		
		
		/// <summary>
		/// Takes the same six arguments as TaskPositionPrice, listed in another order.
		/// </summary>
		[Tooltip("Расчетная цена единицы товара. Нестандартные значения могут увеличить или уменьшить количество товаров в заказе в обход оптимизации цены.")]
		[ExpressionArgument( "l", 1f, "Уровень товара" )]
		[ExpressionArgument( "S", 1f, "Место, занимаемое данным товаром в заказе" )]
		[ExpressionArgument( "P", 10f, "Цена текущего товара" )]
		[ExpressionArgument( "L", 1f, "Уровень игрока" )]
		[ExpressionArgument( "R", 1f, "Фиксированная для данного заказа случайная величина." )]
		[ExpressionArgument( "E", 10f, "Опыт текущего товара" )]
		public Expression RewardPositionPrice = new Expression(string.Empty);
		
		/// <summary>
		/// Takes the same four arguments as TaskWeightFormula, but weights reward items instead of
		/// order items.
		/// </summary>
		[Tooltip("Общая формула для расчета веса товара при выборе случаного из списка. Её задание может вызывать подтормаживания.")]
		[ExpressionArgument( "L", 1f, "Уровень игрока" )]
		[ExpressionArgument( "C", 1f, "Количество данного товара на складе" )]
		[ExpressionArgument( "l", 1f, "Уровень товара" )]
		[ExpressionArgument( "W", 1f, "Вес товара" )]
		public Expression RewardWeightFormula = new Expression(string.Empty);
	}

	/// <summary>
	/// Extra payment in another currency item. The default PriceFormula, P * C, scales the unit
	/// price by the count, e.g. P=10 and C=3 give 30.
	/// </summary>
	[Serializable]
	public class CurrencyReward
	{
		public ItemData Type;
		[ExpressionArgument( "P", 10f, "Цена текущего товара" )]
		[ExpressionArgument( "L", 1f, "Уровень игрока" )]
		[ExpressionArgument( "l", 1f, "Уровень товара" )]
		[ExpressionArgument( "C", 1f, "Количество текущих товаров" )]
		[ExpressionArgument( "E", 10f, "Опыт текущего товара" )]
		public Expression PriceFormula = new Expression("P * C");
		/// <summary>
		/// Starts as Normal, and neither constructor changes it.
		/// </summary>
		public QuestRewardVisibility Visibility = QuestRewardVisibility.Normal;

		public CurrencyReward()
		{
		}

		/// <summary>
		/// Sets the currency item and builds a new Expression from _expression, which replaces the
		/// default P * C. Visibility keeps its Normal default.
		/// </summary>
		public CurrencyReward(ItemData _item, string _expression)
		{
			this.Type = _item;
			this.PriceFormula = new Expression(_expression);
		}
	}
}
