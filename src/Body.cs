using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static DecayLookup;

/// <summary>
/// Sits on a root whose first six children are the part transforms; Start reads exactly indices 0
/// to 5, so fewer children throws and extra ones are ignored.
/// </summary>
public class Body : MonoBehaviour
{
    [Header("Testing stuff")]
    [SerializeField] PartCategory preferedCategory;
    [SerializeField] PartSubCategory preferedSubCategory;
    [SerializeField] PartStats goalStats;
    [SerializeField] bool zombieTester;
    [SerializeField] bool gradeTester;
    [SerializeField] bool decayTester;

    [SerializeField] bool headTester;
    [SerializeField] bool torsoTester;
    [SerializeField] bool rArmTester;

    [SerializeField] BodyPart headTest;
    [SerializeField] BodyPart torsoTest;
    [SerializeField] BodyPart rArmTest;

    public enum Part
    {
        Head,
        Torso,
        RightArm,
        LeftArm,
        RightLeg,
        LeftLeg,
    }


    [Header("Body Parts")]
    [SerializeField] public BodyPart head;
    [SerializeField] public BodyPart torso;
    [SerializeField] public BodyPart rArm;
    [SerializeField] public BodyPart lArm;
    [SerializeField] public BodyPart rLeg;
    [SerializeField] public BodyPart lLeg;



    //all the transforms that contain the meshes of the body parts
    Transform headTransform;
    Transform torsoTransform;
    Transform rArmTransform;
    Transform lArmTransform;
    Transform rLegTransform;
    Transform lLegTransform;

    //all the positions the body parts connect with
    Dictionary<Part, Connection> torsoConnections = new Dictionary<Part, Connection>();




    //these bools dont prevent body parts from being added/removed, they just indicate that the build is finished
    [HideInInspector] public bool isFinished = false;


    void Start()
    {
        //finds all the body part transforms
        for (int i = 0; i < 6; i++)
        {
            Transform child = transform.GetChild(i);

            // Order matters: 'H' and 'T' are checked before the two-letter names, so a child like
            // "RightArm" containing an upper-case T would be taken as the torso.
            if (child.name.Contains('H'))
            {
                headTransform = child;
            }
            else if (child.name.Contains('T'))
            {
                torsoTransform = child;
            }
            else if (child.name.Contains("RA"))
            {
                rArmTransform = child;
            }
            else if (child.name.Contains("LA"))
            {
                lArmTransform = child;
            }
            else if (child.name.Contains("RL"))
            {
                rLegTransform = child;
            }
            else if (child.name.Contains("LL"))
            {
                lLegTransform = child;
            }
        }

        //finds all the connection points on the torso since the torso must always be in the body and is probably more likely to stay there than any other body part
        Connection[] connections = torsoTransform.GetComponentsInChildren<Connection>();
        // Keyed by the part each connection leads to; a duplicate `to` overwrites the earlier
        // entry, so the last one found wins.
        for (int i = 0; i < connections.Length; i++)
        {
            torsoConnections[connections[i].to] = connections[i];
        }

        //calls the function to connect all the parts so it will work and not yell at me
        ConnectAllParts();


        //these are for testing the decay, category, and subcategory systems
        PartInventory.addPart(headTest, PartInventory.Type.Freezer);
        PartInventory.addPart(torsoTest, PartInventory.Type.Freezer);
        PartInventory.addPart(rArmTest, PartInventory.Type.Freezer);
    }


    void Update()
    {
        //this is just to run the functions because testing buttons dont exist or really matter for that matter
        if (gradeTester)
        {
            PartStats stats = StatCalculation.CalculateBodyStats(this);

            float statGrade = Grader.GetStatGrade(goalStats, stats);
            float categoryGrade = Grader.GetCategoryGrade(preferedCategory, 6, this);
            float subCategoryGrade = Grader.GetSubCategoryGrade(zombieTester, preferedSubCategory, 4, this);

            Debug.Log("Stat Grade: " + statGrade);
            Debug.Log("Category Grade: " + categoryGrade);
            Debug.Log("Sub Category Grade: " + subCategoryGrade);
            Debug.Log("Total Grade: " + (statGrade + categoryGrade + subCategoryGrade));

            gradeTester = false;
        }

        //same as grade
        if (decayTester)
        {
            head.Decay();
            torso.Decay();
            rArm.Decay();
            lArm.Decay();
            rLeg.Decay();
            lLeg.Decay();

            StatCalculation.CalculateBodyStats(this);

            decayTester = false;
        }

        //head
        if (headTester)
        {
            // Indexing [0] throws if the freezer holds no head; the same applies to the torso and
            // right arm testers below.
            BodyPart tempP = PartInventory.findParts(part => part.partInfo.bodyPart == Part.Head, PartInventory.Type.Freezer)[0];

            ReplacePart(tempP);

            // Removed from the freezer only after ReplacePart, which may have put the previous
            // head into the freezer.
            PartInventory.removePart(tempP, PartInventory.Type.Freezer);

            headTester = false;
        }

        //torso
        if (torsoTester)
        {
            BodyPart tempP = PartInventory.findParts(part => part.partInfo.bodyPart == Part.Torso, PartInventory.Type.Freezer)[0];

            ReplacePart(tempP);

            PartInventory.removePart(tempP, PartInventory.Type.Freezer);

            torsoTester = false;
        }

        //right arm
        if (rArmTester)
        {
            BodyPart tempP = PartInventory.findParts(part => part.partInfo.bodyPart == Part.RightArm, PartInventory.Type.Freezer)[0];

            ReplacePart(tempP);

            PartInventory.removePart(tempP, PartInventory.Type.Freezer);

            rArmTester = false;
        }
    }

    /// <summary>
    /// Removes a part from the body, updates the connections, and makes sure the data is stored correctly
    /// </summary>
    /// <param name="part"></param>
    public void RemovePart(Part part)
    {
        // Refuses all removal once FinishBuild has set isFinished.
        if (isFinished)
        {
            Debug.Log("TRIED TO REMOVE BODY PART AFTER FINISHING THE BODY");
            return;
        }

        Transform tempT = null;
        switch (part)
        {
            //for each body part set the required variables to null and remove its mesh while adding it to the freezer inventory
            case Part.Head:
                tempT = headTransform;
                // Unity's overloaded bool test, so an empty or destroyed slot is not added to the
                // freezer.
                if (head) { PartInventory.addPart(head, PartInventory.Type.Freezer); }
                head = null;
                break;
            case Part.Torso:
                tempT = torsoTransform;
                if (torso) { PartInventory.addPart(torso, PartInventory.Type.Freezer); }
                torso = null;
                //sets all the parts that the torso connects to back to their original positions otherwise they stay where they were last moved to
                foreach(KeyValuePair<Part, Connection> connection in torsoConnections)
                {
                    // Zero is used as the reset position for every torso connection before the
                    // limbs are reconnected.
                    connection.Value.SetPosition(Vector3.zero);
                }

                //needed to update the connection of all the parts when the torso is removed
                ConnectAllParts();

                break;
            case Part.RightArm:
                tempT = rArmTransform;
                if (rArm) { PartInventory.addPart(rArm, PartInventory.Type.Freezer); }
                rArm = null;
                break;
            case Part.LeftArm:
                tempT = lArmTransform;
                if (lArm) { PartInventory.addPart(lArm, PartInventory.Type.Freezer); }
                lArm = null;
                break;
            case Part.RightLeg:
                tempT = rLegTransform;
                if (rLeg) { PartInventory.addPart(rLeg, PartInventory.Type.Freezer); }
                rLeg = null;
                break;
            case Part.LeftLeg:
                tempT = lLegTransform;
                if (lLeg) { PartInventory.addPart(lLeg, PartInventory.Type.Freezer); }
                lLeg = null;
                break;
        }

        //not sure when this should happen but it makes it so you dont turn a null body part into a nothing body part which might break stuff if this was ever made public and used for body building which it is not so hopefully that doesnt happen
        if (tempT == null)
        {
            return;
        }

        //takes out the mesh of the body part that was removed
        tempT.GetComponentInChildren<MeshFilter>().mesh = null;
    }

    /// <summary>
    /// Places the newPart in the body and moves the connections around, also adds the old body part back to the freezer if there was one and does the fun dans
    /// </summary>
    /// <param name="newPart"></param>
    public void ReplacePart(BodyPart newPart)
    {
        if (isFinished)
        {
            Debug.Log("TRIED TO ADD/REPLACE BODY PART AFTER FINISHING THE BODY");
            return;
        }

        // Both checks are needed because partInfo.bodyPart is read straight after.
        if(newPart == null || newPart.partInfo == null)
        {
            Debug.Log("TRIED TO ADD/REPLACE BODY PART BUT NEW PART WAS NULL");
            return;
        }

        Transform tempT = null;
        Part replacementType = newPart.partInfo.bodyPart;
        //finds which part it is, adds the old part to the freezer if a part of that type already exists, moves the transform for that part, and refreshes the decay tier of the new part
        switch (replacementType)
        {
            case Part.Head:
                //adds the current part that is in the body to the freezer inv
                if (head) { PartInventory.addPart(head, PartInventory.Type.Freezer); }
                tempT = headTransform;
                head = newPart;
                // Re-applying the part's own decay recomputes decayTier from the current ranges.
                head.SetDecay(newPart.decay);
                break;
            case Part.Torso:
                //adds the current part that is in the body to the freezer inv
                if (torso) { PartInventory.addPart(torso, PartInventory.Type.Freezer); }
                //since the torso has no transform component that doesnt need to change we need to just manually move its stuff all around and insane and change its mesh like the remove function
                //at least the body part connections stay the same so we can use those
                Mesh t_MeshP = newPart.partInfo.prefab.GetComponentInChildren<MeshFilter>().sharedMesh;
                // Shared mesh and materials are read from the prefab asset so the prefab itself is
                // never instantiated.
                List<Material> t_MaterialsP = newPart.partInfo.prefab.GetComponentInChildren<MeshRenderer>().sharedMaterials.ToList();

                Connection[] t_Connections = newPart.partInfo.prefab.GetComponentsInChildren<Connection>();

                torsoTransform.GetComponentInChildren<MeshFilter>().mesh = t_MeshP;
                torsoTransform.GetComponentInChildren<MeshRenderer>().SetMaterials(t_MaterialsP);


                //needs this loop since the torso connections is seperate from the actual body part positions
                for (int i = 0; i < (int)Part.LeftLeg; i++)
                {
                    torsoConnections[t_Connections[i].to].SetPosition(t_Connections[i].transform.localPosition);
                }


                torso = newPart;
                torso.SetDecay(newPart.decay);


                //all the other transforms move when the torso moves cuz their are children stupid so u must re-move them
                ConnectAllParts();


                // Returns here because the torso has no separate transform to re-mesh below;
                // ConnectAllParts has already placed the other parts.
                return;
            case Part.RightArm:
                if (rArm) { PartInventory.addPart(rArm, PartInventory.Type.Freezer); }
                tempT = rArmTransform;
                rArm = newPart;
                rArm.SetDecay(newPart.decay);
                break;
            case Part.LeftArm:
                if (lArm) { PartInventory.addPart(lArm, PartInventory.Type.Freezer); }
                tempT = lArmTransform;
                lArm = newPart;
                lArm.SetDecay(newPart.decay);
                break;
            case Part.RightLeg:
                if (rLeg) { PartInventory.addPart(rLeg, PartInventory.Type.Freezer); }
                tempT = rLegTransform;
                rLeg = newPart;
                rLeg.SetDecay(newPart.decay);
                break;
            case Part.LeftLeg:
                if (lLeg) { PartInventory.addPart(lLeg, PartInventory.Type.Freezer); }
                tempT = lLegTransform;
                lLeg = newPart;
                lLeg.SetDecay(newPart.decay);
                break;
        }

        //i dunno when this would happen but u dont want it to mess other stuff up
        if (tempT == null)
        {
            return;
        }

        //changes the mesh/model that is displayed to the new part, also changes the materials of the mesh
        //this breaks if you dont manually arange the positions of the connections
        Mesh meshP = newPart.partInfo.prefab.GetComponentInChildren<MeshFilter>().sharedMesh;
        List<Material> materialsP = newPart.partInfo.prefab.GetComponentInChildren<MeshRenderer>().sharedMaterials.ToList();
        // Only the first Connection under the prefab is used, so limb prefabs are expected to
        // carry one.
        Connection connectionP = newPart.partInfo.prefab.GetComponentInChildren<Connection>();

        tempT.GetComponentInChildren<MeshFilter>().mesh = meshP;
        tempT.GetComponentInChildren<MeshRenderer>().SetMaterials(materialsP);

        //needed since its not directly a child of the torso for some reason
        tempT.GetComponentInChildren<Connection>().SetPosition(connectionP.transform.localPosition);

        //updates the new part position to be correct on the torso
        ConnectPart(newPart.partInfo.bodyPart);
    }

    //the same as the connect part function but with a few changes to make it work when the part doesnt exist and making sure if the torso doesnt exist that the sizing is wack so u can still build an amp in the build menu
    private void ConnectPart(Part part)
    {
        Transform tempT = null;
        Vector3 offset = Vector3.zero;

        // Part.Torso has no case, so it falls through to the null check and only logs.
        switch (part)
        {
            case Part.Head:
                tempT = head == null ? null : headTransform;
                offset = torso == null ? Vector3.up : Vector3.zero;
                break;
            case Part.RightArm:
                tempT = rArm == null ? null : rArmTransform;
                offset = torso == null ? new Vector3(0.5f, 0.5f, 0.0f) : Vector3.zero;
                break;
            case Part.LeftArm:
                tempT = lArm == null ? null : lArmTransform;
                offset = torso == null ? new Vector3(-0.5f, 0.5f, 0.0f) : Vector3.zero;
                break;
            case Part.RightLeg:
                tempT = rLeg == null ? null : rLegTransform;
                offset = torso == null ? new Vector3(0.25f, -0.5f, 0.0f) : Vector3.zero;
                break;
            case Part.LeftLeg:
                tempT = lLeg == null ? null : lLegTransform;
                offset = torso == null ? new Vector3(-0.25f, -0.5f, 0.0f) : Vector3.zero;
                break;
        }

        //just in case
        if(tempT == null)
        {
            Debug.Log("TRIED TO CONNECT BODY PART BUT IT WAS NULL OR THE TORSO");
            return;
        }

        Connection partConnection = tempT.GetComponentInChildren<Connection>();

        // Throws if partConnection.from is not a key in torsoConnections.
        tempT.localPosition = torsoConnections[partConnection.from].position - partConnection.position + offset;
    }

    private void ConnectAllParts()
    {
        ConnectPart(Part.Head);
        ConnectPart(Part.RightArm);
        ConnectPart(Part.LeftArm);
        ConnectPart(Part.RightLeg);
        ConnectPart(Part.LeftLeg);
    }




    /// <summary>
    /// Needs both a head and a torso; limbs may be absent.
    /// </summary>
    public void FinishBuild()
    {

        if (head == null || torso == null)
        {
            Debug.Log("TRIED TO FINISH BUILD BUT THE BODY IS MISING A HEAD AND/OR TORSO");
            return;
        }

        // Set before the final reconnect; later Remove/Replace calls are refused.
        this.isFinished = true;

        ConnectAllParts();
    }
}
