/*
 * Base for the parts a Bunch holds; Bunch calls Destroy when removing a part or destroying itself.
 */
namespace Ixrivan.Engine.Components
{
    public abstract class PartBase
    {
        private readonly string _name;

        protected PartBase(string name)
        {
            _name = name;
        }

        public string Name
        {
            get { return _name; }
        }

        public virtual void Destroy()
        {
        }
    }
}
