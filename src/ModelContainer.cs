/*
 * Lazily created singleton that holds one instance per model type. Initail registers a factory for
 * each known model, and GetModel builds a model on its first request, runs its Initial, and
 * returns the cached instance afterwards.
 */
using System.Collections.Generic;
using System;

public class ModelContainer
{
	private ModelContainer(){}

	private static ModelContainer _instance;

	public static ModelContainer Instance
	{
		get{ 
			if(_instance == null)
			{
				_instance = new ModelContainer();
				_instance.Initail();
			}
			return _instance;
		}
	}
	void Initail()
	{
		//LobbyModel
		RegistModelCreator<LobbyModel>();
		RegistModelCreator<LoginModel>();
		RegistModelCreator<ConnectionModel>();
		RegistModelCreator<ResultModel>();
		RegistModelCreator<HonorModel>();
	}

	delegate IModel CreatorModel();
	/// <summary>
	/// A second registration of the same type is ignored, keeping the first factory.
	/// </summary>
	void RegistModelCreator<T>()
		where T:IModel, new()
	{
		if(!dicAllModelFactories.ContainsKey(typeof(T)))
		    dicAllModelFactories[typeof(T)] = GetModelCreator<T>();
	}
	CreatorModel GetModelCreator<T>() where T:IModel, new()
	{
		return () =>
		{
			T model = new T();
			if(model != null)
			{
				model.Initial();
			}
			return model;
		};
	}

	Dictionary<Type, IModel> dicAllModels = new Dictionary<Type, IModel>();
	Dictionary<Type, CreatorModel> dicAllModelFactories = new Dictionary<Type, CreatorModel>();

	/// <summary>
	/// A type without a registered factory returns default(T), which is null for reference types; a
	/// factory result of null is not cached, so the factory runs again on the next request.
	/// </summary>
	public T GetModel<T>() where T:IModel
	{
		T iRet = default(T);
		Type tp = typeof(T);
		if(dicAllModels.ContainsKey(tp))
			iRet = (T)dicAllModels[tp];
		else if(dicAllModelFactories.ContainsKey(tp))
		{
			var creator = dicAllModelFactories[tp];
			if(creator != null)
			{
				var result = creator();
				if(result != null)
					dicAllModels.Add(tp, result);
				iRet = (T)result;
			}
		}
		return iRet;
	}
}
