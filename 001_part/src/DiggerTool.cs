/*
 * Describes one purchasable tool or vehicle built from a parsed dictionary whose numbers arrive as
 * double or long. Static economy settings and running counters give a price to entries that have
 * none. An entry counts as a vehicle when its fuel_capacity is above 0, and as a tool otherwise.
 * ReadEconomy must run before such entries are constructed; otherwise the static factors are 0 and
 * so is the price.
 */
using System.Collections.Generic;

public class DiggerTool
{
	public string id;
	public string name;
	public int price; // Currency cost 
	public float weight; // in kilograms
	public float max_load; // in kilograms
	public float horsepower; // Horsepower
	public float fuel_consumption;
	/// <summary>
	/// Counters increase with every constructed entry, including entries that carry an explicit
	/// price, and each one raises the formula price of later entries.
	/// </summary>
	public static int num_vehicles = 0;
	public static int num_tools = 0;
	public float fuel_capacity; // 0 if not a vehicle
	public int home_base_level; // Which level unlocks this tool

	public string comes_with_subtools;
	public string possible_subtools;

	//runtime variables based of on currently equipt subtool
	public float fuel_remaining;
	public float damage;

	public static float currency_scale;
	public static float Vehicle_cost_base;
	public static float Vehicle_cost_stepup;
	public static float Tool_cost_base;
	public static float Tool_cost_stepup;

	/// <summary>
	/// The "name", "weight" and "max_load" keys are required, and a missing one throws
	/// KeyNotFoundException; an absent id falls back to the name.
	/// </summary>
	public DiggerTool(Dictionary<string,object> dict)
	{
		name = dict["name"] as string;
		if(dict.ContainsKey("id"))
		{
			id = dict["id"] as string;
		}
		else
		{
			id = name;
		}
		weight = ConvertObjectToFloat(dict["weight"]);
		max_load = ConvertObjectToFloat(dict["max_load"]);

		horsepower = 0;
		if(dict.ContainsKey("power"))
			horsepower = ConvertObjectToFloat(dict["power"]);

		if(dict.ContainsKey("fuel_capacity"))
			fuel_capacity = ConvertObjectToFloat(dict["fuel_capacity"]);

		if(dict.ContainsKey("fuel_consumption"))
			fuel_consumption = ConvertObjectToFloat(dict["fuel_consumption"]);

		if(dict.ContainsKey("comes_with_subtools"))
			comes_with_subtools = dict["comes_with_subtools"] as string;

		if(dict.ContainsKey("possible_subtools"))
			possible_subtools = dict["possible_subtools"] as string;

		// The counter is incremented before pricing, so the first vehicle uses stepup^1. With
		// scale 1, base 1000 and stepup 1.5, the first vehicle costs floor(1500) = 1500 and the
		// second costs floor(2250) = 2250.
		if(fuel_capacity > 0 )
			num_vehicles++;
		else
			num_tools++;

		home_base_level = 1;
		if(dict.ContainsKey("home_base_level"))
			home_base_level = (int)ConvertObjectToFloat(dict["home_base_level"]);

		if(dict.ContainsKey("price"))
		{
			price = (int)ConvertObjectToFloat(dict["price"]);
		}
		else if(fuel_capacity > 0 ) // Vehicle
		{
			price =  (int)UnityEngine.Mathf.Floor(DiggerTool.currency_scale * DiggerTool.Vehicle_cost_base * UnityEngine.Mathf.Pow(DiggerTool.Vehicle_cost_stepup,DiggerTool.num_vehicles));
		}
		else
		{
			price = (int)UnityEngine.Mathf.Floor(DiggerTool.currency_scale * DiggerTool.Tool_cost_base * UnityEngine.Mathf.Pow(DiggerTool.Tool_cost_stepup,DiggerTool.num_tools));
		}
	}
	
	/// <summary>
	/// Only double and long are converted, so any other type, such as int or string, yields 0; a
	/// null argument throws when GetType is called.
	/// </summary>
	public static float ConvertObjectToFloat(object obj)
	{
		if(obj.GetType() == typeof(double))
		{
			return (float)((double)(obj));
		}
		else if(obj.GetType() == typeof(long))
		{
			return (long)(obj);
		}
		return 0f;
	}

	public static void ReadEconomy(Dictionary<string,object> dict)
	{
		DiggerTool.currency_scale = ConvertObjectToFloat(dict["currency_scale"]);
		DiggerTool.Vehicle_cost_base = ConvertObjectToFloat(dict["Vehicle_cost_base"]);
		DiggerTool.Vehicle_cost_stepup = ConvertObjectToFloat(dict["Vehicle_cost_stepup"]);
		DiggerTool.Tool_cost_base = ConvertObjectToFloat(dict["Tool_cost_base"]);
		DiggerTool.Tool_cost_stepup = ConvertObjectToFloat(dict["Tool_cost_stepup"]);
	}

	/// <summary>
	/// Skips null entries and returns the first match, or null when no id matches.
	/// </summary>
	public static DiggerTool FindToolByID(string tool_id, List<DiggerTool> tools)
	{
		return tools.Find( delegate(DiggerTool tool)
		{
			if(tool == null)
				return false;
			return tool.id == tool_id;
		});
	}

}
