/*
 * A node in an enemy's behaviour sequence: Id names the step, and each Transtion field holds the
 * Id to move to when the action ends as done, failed or with an added action. Fields a constructor
 * does not set stay 0, so those outcomes lead to Id 0.
 */
namespace DefaultNamespace.Survival.Ai.Enemy
{
    public class Step
    {
        public int Id;
        public int TranstionWhenDone;
        public int TranstionWhenFail;
        public int TranstionWhenAddAction;

        public Step(int id, int transtionWhenDone)
        {
            Id = id;
            TranstionWhenDone = transtionWhenDone;
        }

        public Step(int id, int transtionWhenDone, int transtionWhenFail)
        {
            Id = id;
            TranstionWhenDone = transtionWhenDone;
            TranstionWhenFail = transtionWhenFail;
        }

        public Step(int id, int transtionWhenDone, int transtionWhenFail, int transtionWhenAddAction)
        {
            Id = id;
            TranstionWhenDone = transtionWhenDone;
            TranstionWhenFail = transtionWhenFail;
            TranstionWhenAddAction = transtionWhenAddAction;
        }
    }
}
