// Stand-in for FarseerPhysics (not served by any registry): a small 2D rigid-body engine written from the game's calls.
using System;
using FarseerPhysics.Dynamics.Contacts;

namespace FarseerPhysics.Dynamics
{
	/// <summary>Collision category bits (see Settings.UseFPECollisionCategories for the rule).</summary>
	[Flags]
	public enum Category
	{
		None = 0,
		Cat1 = 1 << 0, Cat2 = 1 << 1, Cat3 = 1 << 2, Cat4 = 1 << 3, Cat5 = 1 << 4, Cat6 = 1 << 5,
		Cat7 = 1 << 6, Cat8 = 1 << 7, Cat9 = 1 << 8, Cat10 = 1 << 9, Cat11 = 1 << 10, Cat12 = 1 << 11,
		Cat13 = 1 << 12, Cat14 = 1 << 13, Cat15 = 1 << 14, Cat16 = 1 << 15, Cat17 = 1 << 16,
		Cat18 = 1 << 17, Cat19 = 1 << 18, Cat20 = 1 << 19, Cat21 = 1 << 20, Cat22 = 1 << 21,
		Cat23 = 1 << 22, Cat24 = 1 << 23, Cat25 = 1 << 24, Cat26 = 1 << 25, Cat27 = 1 << 26,
		Cat28 = 1 << 27, Cat29 = 1 << 28, Cat30 = 1 << 29, Cat31 = 1 << 30,
		All = int.MaxValue
	}

	/// <summary>Static: never moves. Kinematic: moves by its velocity, unaffected by anything. Dynamic: fully simulated.</summary>
	public enum BodyType
	{
		Static,
		Kinematic,
		Dynamic
	}

	/// <summary>Raised when two fixtures start touching; false disables the contact while it lasts.</summary>
	public delegate bool BeginContactDelegate(Contact contact);

	/// <summary>Raised after each step's solve for every touching solid contact.</summary>
	public delegate void PostSolveDelegate(Contact contact, ContactVelocityConstraint impulse);

	/// <summary>A body's start-of-touch event: its own fixture first, then the other one.</summary>
	public delegate bool OnCollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact);

	/// <summary>A fixture's veto before a contact is made: its own fixture first, then the other one.</summary>
	public delegate bool BeforeCollisionEventHandler(Fixture fixtureA, Fixture fixtureB);
}
