using System;
using System.Collections.Generic;
using System.Reflection;

public class Util
{
	public static object convertObject(object value,System.Type t)
	{
		System.Type type = value.GetType();
		if(t.Equals(type)){
			return value;
		}
		
		if(t.IsEnum)
		{
			//a string is parsed by enum member name.
			if(value is string)
			{
				return Enum.Parse(t,value as string,true);
			}
			else
			{
				return Enum.ToObject(t,value);
			}
		}
		
		if(value is Dictionary<string,object>)
		{
			value = toObject(Activator.CreateInstance( t),value as Dictionary<string, System.Object>);
		}
		else if(value is List<object>)
		{
			if(!t.IsArray){
				throw new InvalidCastException();
			}
			
			List<object> list = value as List<object>;
			if(list==null || list.Count==0){
				value = null;
			}else{
				//create array instance.
				value = Activator.CreateInstance(t, new object[]{list.Count});
				
				Type lt = t.GetElementType();
				if(lt.IsClass && !lt.Equals(typeof(string)))
				{
					List<object> oldlist = list;
					
					list = new List<object>();
					foreach(object o in oldlist)
					{
						if(o is Dictionary<string, object>)
						{
							list.Add(toObject(Activator.CreateInstance(lt),o as Dictionary<string, System.Object>));
						}
						else
						{
							list.Add(o);
						}
					}
				}
				
				for(int i=0;i<list.Count;i++)
				{
					object v = null;
					try
					{
						object lv = list[i];
						if(lv == null)
						{
							if(lt == typeof(string))
								v = string.Empty;
							else
								v = null;
							continue;
						}
						
						Type svt = lv.GetType();
						if(lt.Equals(svt))
						{
							v = lv;
						}
						else
						{
							v = Convert.ChangeType(lv,lt);
						}
					}
					finally
					{
						Array vlist = (Array)value;
						vlist.SetValue(v,i);
					}
				}
			}
		}
		else
		{
			value = Convert.ChangeType(value,t);
		}
		
		return value;
	}
	
	/// <summary>
	/// Custom convert from StringDictionary to Object.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="dict">Dict.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T toObject<T>(T target,Dictionary<string, System.Object> dict) where T : class
	{
		if(dict == null) return null;

		Type objType = target.GetType();  
		PropertyInfo[] props =objType.GetProperties();
		foreach (PropertyInfo item in props) {
			string key = item.Name;
			System.Object val;
			if(dict.TryGetValue(key,out val)){
				try
				{
					val = convertObject(val,item.PropertyType);
					item.SetValue(target,val,null);
				}
				catch(Exception e)
				{
					#if UNITY_EDITOR || UNITY_IOS || UNITY_ANDROID || UNITY_WP8 
					UnityEngine.Debug.LogException(e);
					#endif
				}
			}
		}
		
		FieldInfo[] fields = objType.GetFields();
		foreach(FieldInfo field in fields){
			string key = field.Name;
			System.Object val;
			
			if(dict.TryGetValue(key,out val)){
				try{
					if(val == null)continue;

					val = convertObject(val,field.FieldType);
					field.SetValue(target, val);
				}
				catch(Exception e)
				{
					#if UNITY_EDITOR || UNITY_IOS || UNITY_ANDROID || UNITY_WP8 
					UnityEngine.Debug.LogError(typeof(T));
					UnityEngine.Debug.LogError(val);
					UnityEngine.Debug.LogError(field.Name);
					UnityEngine.Debug.LogError(field.FieldType);
					UnityEngine.Debug.LogError(key + " : " + e);
					UnityEngine.Debug.LogError(e.StackTrace);
					#endif
				}
			}
		}

		return target;
	}

	public static object toObject(object target,Dictionary<string, System.Object> dict) 
	{
		if(dict == null) return null;
		
		Type objType = target.GetType();  
		PropertyInfo[] props =objType.GetProperties();
		foreach (PropertyInfo item in props) {
			string key = item.Name;
			System.Object val;
			if(dict.TryGetValue(key,out val)){
				try
				{
					val = convertObject(val,item.PropertyType);
					item.SetValue(target,val,null);
				}
				catch(Exception e)
				{
					#if UNITY_EDITOR || UNITY_IOS || UNITY_ANDROID || UNITY_WP8 
					UnityEngine.Debug.LogException(e);
					#endif
				}
			}
		}
		
		FieldInfo[] fields = objType.GetFields();
		foreach(FieldInfo field in fields){
			string key = field.Name;
			System.Object val;
			
			if(dict.TryGetValue(key,out val)){
				try{
					if(val == null){
						#if UNITY_EDITOR || UNITY_IOS || UNITY_ANDROID || UNITY_WP8 
						UnityEngine.Debug.Log (null);
						#endif
						continue;
					}
					
					val = convertObject(val,field.FieldType);
					field.SetValue(target, val);
				}
				catch(Exception e)
				{
					#if UNITY_EDITOR || UNITY_IOS || UNITY_ANDROID || UNITY_WP8 
					UnityEngine.Debug.LogError(key + " : " + e);
					UnityEngine.Debug.LogError(e.StackTrace);
					#endif
				}
			}
		}
		
		return target;
	}
}
