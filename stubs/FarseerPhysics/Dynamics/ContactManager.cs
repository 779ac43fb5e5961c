// Stand-in for FarseerPhysics (not served by any registry): a small 2D rigid-body engine written from the game's calls.
using System;
using System.Collections.Generic;
using FarseerPhysics.Dynamics.Contacts;

namespace FarseerPhysics.Dynamics
{
	/// <summary>
	/// Keeps the world's contacts: finds new pairs (sort and sweep on bounding boxes), updates and
	/// drops existing ones, and raises the contact events.
	/// </summary>
	public class ContactManager
	{
		private readonly World _world;
		private readonly List<Contact> _contacts = new List<Contact>();
		private readonly Dictionary<long, Contact> _contactsByPair = new Dictionary<long, Contact>();
		private readonly List<Fixture> _sweep = new List<Fixture>();

		internal ContactManager(World world)
		{
			_world = world;
		}

		/// <summary>Raised once when two fixtures start touching; any false return disables the contact until they part.</summary>
		public event BeginContactDelegate BeginContact;

		/// <summary>Raised every step, after the solve, for each touching enabled contact between non-sensors.</summary>
		public event PostSolveDelegate PostSolve;

		/// <summary>All live contacts in creation order (destroyed ones are skipped and swept out at the next step).</summary>
		internal List<Contact> Contacts
		{
			get { return _contacts; }
		}

		/// <summary>
		/// The filter: never within one body, never with a disabled body, never between two static
		/// bodies; then the category rule chosen by Settings.UseFPECollisionCategories.
		/// </summary>
		internal static bool ShouldCollide(Fixture fixtureA, Fixture fixtureB)
		{
			Body bodyA = fixtureA.Body;
			Body bodyB = fixtureB.Body;
			if (bodyA == bodyB || !bodyA.Enabled || !bodyB.Enabled)
				return false;
			if (bodyA.BodyType == BodyType.Static && bodyB.BodyType == BodyType.Static)
				return false;
			bool aAcceptsB = (fixtureA.CollidesWith & fixtureB.CollisionCategories) != 0;
			bool bAcceptsA = (fixtureB.CollidesWith & fixtureA.CollisionCategories) != 0;
			return Settings.UseFPECollisionCategories ? aAcceptsB || bAcceptsA : aAcceptsB && bAcceptsA;
		}

		/// <summary>The collision phase of a step: new pairs, then every contact re-evaluated.</summary>
		internal void Collide()
		{
			_contacts.RemoveAll(c => c.Destroyed);
			FindNewContacts();

			for (int i = 0; i < _contacts.Count; i++)
			{
				Contact contact = _contacts[i];
				if (contact.Destroyed)
					continue;
				Fixture fixtureA = contact.FixtureA;
				Fixture fixtureB = contact.FixtureB;
				if (!fixtureA.Body.InWorld || !fixtureB.Body.InWorld || !ShouldCollide(fixtureA, fixtureB))
				{
					Destroy(contact);
					continue;
				}
				fixtureA.Synchronize();
				fixtureB.Synchronize();
				if (!fixtureA.Aabb.Overlaps(ref fixtureB.Aabb))
				{
					Destroy(contact);
					continue;
				}

				bool wasTouching = contact.IsTouching;
				contact.Evaluate();
				if (contact.IsTouching && !wasTouching)
					contact.Enabled = RaiseBeginContact(contact);
			}
		}

		private void FindNewContacts()
		{
			_sweep.Clear();
			List<Body> bodies = _world.Bodies;
			for (int i = 0; i < bodies.Count; i++)
			{
				if (!bodies[i].Enabled)
					continue;
				foreach (Fixture fixture in bodies[i].FixtureList)
				{
					fixture.Synchronize();
					_sweep.Add(fixture);
				}
			}
			// float.CompareTo orders NaN first and consistently, so far-away or broken poses cannot
			// upset the sort; a NaN box then overlaps nothing.
			_sweep.Sort((a, b) => a.Aabb.Min.X.CompareTo(b.Aabb.Min.X));

			for (int i = 0; i < _sweep.Count; i++)
			{
				Fixture fixtureA = _sweep[i];
				for (int j = i + 1; j < _sweep.Count && _sweep[j].Aabb.Min.X <= fixtureA.Aabb.Max.X; j++)
				{
					Fixture fixtureB = _sweep[j];
					if (!fixtureA.Aabb.Overlaps(ref fixtureB.Aabb) || !ShouldCollide(fixtureA, fixtureB))
						continue;
					long key = PairKey(fixtureA, fixtureB);
					if (_contactsByPair.ContainsKey(key))
						continue;
					if (!AllowedByFixtures(fixtureA, fixtureB))
						continue;
					Create(fixtureA, fixtureB, key);
				}
			}
		}

		private static long PairKey(Fixture fixtureA, Fixture fixtureB)
		{
			long low = Math.Min(fixtureA.Id, fixtureB.Id);
			long high = Math.Max(fixtureA.Id, fixtureB.Id);
			return (high << 32) | low;
		}

		/// <summary>Each fixture's BeforeCollision is asked as (own, other); a false answer means no contact for now.</summary>
		private static bool AllowedByFixtures(Fixture fixtureA, Fixture fixtureB)
		{
			if (fixtureA.BeforeCollision != null && !fixtureA.BeforeCollision(fixtureA, fixtureB))
				return false;
			if (fixtureB.BeforeCollision != null && !fixtureB.BeforeCollision(fixtureB, fixtureA))
				return false;
			return true;
		}

		private void Create(Fixture fixtureA, Fixture fixtureB, long key)
		{
			var contact = new Contact(fixtureA, fixtureB, key);
			Link(fixtureA.Body, contact.EdgeA);
			Link(fixtureB.Body, contact.EdgeB);
			_contactsByPair.Add(key, contact);
			_contacts.Add(contact);
		}

		/// <summary>Removes a contact at once from both bodies' lists; the contact list itself is swept later.</summary>
		internal void Destroy(Contact contact)
		{
			if (contact.Destroyed)
				return;
			contact.Destroyed = true;
			contact.IsTouching = false;
			Unlink(contact.FixtureA.Body, contact.EdgeA);
			Unlink(contact.FixtureB.Body, contact.EdgeB);
			_contactsByPair.Remove(contact.Key);
		}

		internal void DestroyContactsOf(Body body)
		{
			while (body.ContactList != null)
				Destroy(body.ContactList.Contact);
		}

		internal void Clear()
		{
			foreach (Contact contact in _contacts)
				Destroy(contact);
			_contacts.Clear();
		}

		private static void Link(Body body, ContactEdge edge)
		{
			edge.Prev = null;
			edge.Next = body.ContactList;
			if (body.ContactList != null)
				body.ContactList.Prev = edge;
			body.ContactList = edge;
		}

		private static void Unlink(Body body, ContactEdge edge)
		{
			if (edge.Prev != null)
				edge.Prev.Next = edge.Next;
			if (edge.Next != null)
				edge.Next.Prev = edge.Prev;
			if (body.ContactList == edge)
				body.ContactList = edge.Next;
			edge.Prev = null;
			edge.Next = null;
		}

		/// <summary>World-level handlers, then each body's OnCollision; every handler is called and all must agree.</summary>
		private bool RaiseBeginContact(Contact contact)
		{
			bool enabled = true;
			if (BeginContact != null)
			{
				foreach (BeginContactDelegate handler in BeginContact.GetInvocationList())
					enabled &= handler(contact);
			}
			enabled &= contact.FixtureA.Body.RaiseOnCollision(contact.FixtureA, contact.FixtureB, contact);
			enabled &= contact.FixtureB.Body.RaiseOnCollision(contact.FixtureB, contact.FixtureA, contact);
			return enabled;
		}

		internal void RaisePostSolve(Contact contact)
		{
			if (PostSolve != null)
				PostSolve(contact, contact.Constraint);
		}
	}
}
