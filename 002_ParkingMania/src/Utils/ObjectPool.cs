/*
 * Reuses instances of T on a stack. The constructor preloads capacity objects, Get pops one or
 * creates a new one when the stack is empty, and Release pushes it back.
 */
using System.Collections.Generic;

namespace ParkingMania.Utils
{
	/// <summary>
	/// Pool of T
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class ObjectPool<T> where T : class, new()
	{
		
		readonly Stack<T> _objects;
		readonly IObjectPoolCreator<T> _creator;

		public ObjectPool(int capacity, IObjectPoolCreator<T> creator = null)
		{
			_creator = creator;
			_objects = new Stack<T>(capacity);

			//Preload
			for (var i = 0; i < capacity; i++)
			{
				_objects.Push(_CreateObject());
			}
		}
		
		public T Get()
		{
			if (_objects.Count > 0)
			{
				return _objects.Pop();
			}

			return _CreateObject();
		}

		public void Release(T obj)
		{
			// Neither duplicates nor object state are checked, so releasing the same object twice
			// lets two Get calls return it.
			_objects.Push(obj);
		}

		public void Clear()
		{
			_objects.Clear();
		}

		private T _CreateObject()
		{
			if (_creator != null)
				return _creator.Create();
			return new T();
		}
	}
}
