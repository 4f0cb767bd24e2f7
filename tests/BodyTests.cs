/*
 * Exercises the body-building scripts through the scene helpers: placing, swapping and removing
 * parts, with displaced parts going to the freezer inventory; the messages logged when a change is
 * refused; decay steps, tiers and range bounds; summed body stats; grading against a goal; random
 * picks from a pickings asset; and subcategory checks on a part's info. Tests that read log output
 * keep the object returned by Scene.New() and search its text. Behaviour that the body runs on a
 * flag is driven by Tick, so the checks after a Tick see the state at the end of that frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static DecayLookup;
using Part = Body.Part;

public class BodyTests
{
    /// <summary>
    /// Every part the inventory holds as Freezer type, in the inventory's own order; the predicate
    /// accepts any part, so the tests can read both which parts are stored and the order in which
    /// they arrived.
    /// </summary>
    static List<BodyPart> Freezer() => PartInventory.findParts(_ => true, PartInventory.Type.Freezer);

    /// <summary>
    /// Sets the named flag field on the body through the host and runs one frame, so the body acts
    /// on the flag during that frame rather than through a direct call.
    /// </summary>
    static void Tick(Body body, string tester)
    {
        EngineHost.SetField(body, tester, true);
        EngineHost.Step();
    }

    [Fact]
    public void BodyPlacesPartsSwapsThemThroughTheFreezerAndLocksWhenFinished()
    {
        Scene.New();
        var parts = Scene.HumanParts();
        var (wolfHead, bearTorso, gorillaArm) = (Scene.MakePart("wolf head", Part.Head, size: 0.2f), Scene.MakePart("bear torso", Part.Torso, size: 2), Scene.MakePart("gorilla arm", Part.RightArm, size: 1));
        var body = Scene.MakeBody(parts, b =>
        {
            EngineHost.SetField(b, "headTest", wolfHead);
            EngineHost.SetField(b, "torsoTest", bearTorso);
            EngineHost.SetField(b, "rArmTest", gorillaArm);
        });
        // Each limb's joint sits on its torso joint: the head at (0, 1, 0) less its own (0, 0.5, 0).
        Scene.Near(new Vector3(0, 0.5f, 0), Scene.Slot(body, "H").localPosition);
        Scene.Near(new Vector3(0.5f, 0, 0), Scene.Slot(body, "RA").localPosition);
        // The three test parts start in the freezer in the order they were made, before any tester
        // flag has run.
        Assert.Equal(new[] { wolfHead, bearTorso, gorillaArm }, Freezer());

        // After the head tester runs, the wolf head leaves the freezer and the displaced human
        // head, parts[0], goes to its end; the slot's mesh and its single material take their
        // names from the new part, and the slot's offset moves from 0.5 to 0.8 up.
        Tick(body, "headTester");
        var headSlot = Scene.Slot(body, "H");
        Assert.Same(wolfHead, body.head);
        Assert.Equal("wolf head mesh", headSlot.GetComponent<MeshFilter>().mesh.name);
        Assert.Equal("wolf head mesh skin", headSlot.GetComponent<MeshRenderer>().sharedMaterials.Single().name);
        Scene.Near(new Vector3(0, 0.8f, 0), headSlot.localPosition);
        Assert.Equal(new[] { bearTorso, gorillaArm, parts[0] }, Freezer());

        // The wider torso moves its joints, and the limbs follow them.
        Tick(body, "torsoTester");
        Assert.Same(bearTorso, body.torso);
        Assert.Equal("bear torso mesh", Scene.Slot(body, "T").GetComponent<MeshFilter>().mesh.name);
        Scene.Near(new Vector3(-2, 0, 0), Scene.Slot(body, "LA").localPosition);
        Scene.Near(new Vector3(-1, -1.5f, 0), Scene.Slot(body, "LL").localPosition);
        Scene.Near(new Vector3(0, 0.8f, 0), headSlot.localPosition);

        Tick(body, "rArmTester");
        Scene.Near(new Vector3(2, -0.5f, 0), Scene.Slot(body, "RA").localPosition);
        // Once the arm is swapped, the freezer holds only the three displaced human parts, in the
        // order they were swapped out.
        Assert.Equal(new[] { parts[0], parts[1], parts[2] }, Freezer());

        // Removing a part clears the body's field and the slot's mesh, and the removed part,
        // parts[5] here, is appended to the freezer.
        body.RemovePart(Part.LeftLeg);
        Assert.Null(body.lLeg);
        Assert.Null(Scene.Slot(body, "LL").GetComponent<MeshFilter>().mesh);
        Assert.Equal(parts[5], Freezer().Last());

        // Finishing succeeds here because head and torso are present; the next test covers a body
        // that lacks one.
        body.FinishBuild();
        Assert.True(body.isFinished);
    }

    [Fact]
    public void BodyRefusesMissingPartsAndChangesAfterFinishing()
    {
        var log = Scene.New();
        var parts = Scene.HumanParts();
        var body = Scene.MakeBody(parts);

        // A null part and a part object with no part info both log the same null-part message and
        // change nothing.
        body.ReplacePart(null);
        body.ReplacePart(new GameObject("no info").AddComponent<BodyPart>());
        // Splitting the log on the message gives one more piece than there are occurrences, so 3
        // pieces less 1 counts the two refusals.
        Assert.Equal(2, log.ToString().Split("TRIED TO ADD/REPLACE BODY PART BUT NEW PART WAS NULL").Length - 1);
        Assert.Same(parts[0], body.head);

        // Without a head, finishing logs the missing head or torso message and leaves the body
        // unfinished.
        body.RemovePart(Part.Head);
        body.FinishBuild();
        Assert.Contains("TRIED TO FINISH BUILD BUT THE BODY IS MISING A HEAD AND/OR TORSO", log.ToString());
        Assert.False(body.isFinished);

        // Once the head is back the build finishes; after that, removing and replacing are each
        // refused with their own message, and head and torso stay as they were.
        body.ReplacePart(parts[0]);
        body.FinishBuild();
        body.RemovePart(Part.Torso);
        body.ReplacePart(Scene.MakePart("late head", Part.Head));
        Assert.Contains("TRIED TO REMOVE BODY PART AFTER FINISHING THE BODY", log.ToString());
        Assert.Contains("TRIED TO ADD/REPLACE BODY PART AFTER FINISHING THE BODY", log.ToString());
        Assert.Same(parts[0], body.head);
        Assert.Same(parts[1], body.torso);
    }

    [Fact]
    public void DecayTakesAllThreeMultipliersAndLandsInItsTier()
    {
        Scene.New();
        var part = Scene.MakePart("arm", Part.RightArm, Scene.Category(0.5f), Scene.SubCategory(1));
        // A new part starts at 100 decay, in the Pristine tier.
        Assert.Equal((100f, DecayTier.Pristine), (part.decay, part.decayTier));

        // With the category multiplier at 0.5 and the others at 1, each step takes 15: 100 to 85
        // stays Pristine, and 85 to 70 drops to Fresh.
        part.Decay();
        Assert.Equal((85f, DecayTier.Pristine), (part.decay, part.decayTier));
        part.Decay();
        Assert.Equal((70f, DecayTier.Fresh), (part.decay, part.decayTier));

        // Doubling the part's own multiplier and the subcategory's makes the step 15 × 2 × 2 = 60,
        // so 70 goes to 10, which is Decayed.
        part.partInfo.decayMultiplier = 2;
        part.partInfo.subCategory.decayMultiplier = 2;
        part.Decay();
        Assert.Equal((10f, DecayTier.Decayed), (part.decay, part.decayTier));
        // Another 60 from 10 would give -50; decay stops at 0 instead, the Zombie tier.
        part.Decay();
        Assert.Equal((0f, DecayTier.Zombie), (part.decay, part.decayTier));

        // SetDecay sets the value directly and the tier follows it: 30 is Rotted.
        part.SetDecay(30);
        Assert.Equal(DecayTier.Rotted, part.decayTier);
    }

    [Fact]
    public void RangesIncludeBothBoundsAndLeaveGapsBetweenTiers()
    {
        // Both bounds count: 50 and 79 are in the fresh range through the instance method and the
        // static float overload alike, while 49, 80 and 79.5 are not.
        Assert.True(freshRange.IsWithin(50) && freshRange.IsWithin(79) && Range.IsWithin(freshRange, 79f));
        Assert.False(freshRange.IsWithin(49) || freshRange.IsWithin(80) || Range.IsWithin(freshRange, 79.5f));

        Scene.New();
        var part = Scene.MakePart("arm", Part.RightArm);
        // 79.5 lies between fresh's top of 79 and pristine's bottom of 80, so it belongs to no
        // tier; 80 is already Pristine.
        part.SetDecay(79.5f);
        Assert.Equal(DecayTier.None, part.decayTier);
        part.SetDecay(80);
        Assert.Equal(DecayTier.Pristine, part.decayTier);
    }

    [Fact]
    public void StatsTakeDecayPenaltiesAndCategorySubcategoryAndZombieSynergy()
    {
        Scene.New();
        var category = Scene.Category(1, 0.1f, 0.2f, 0.3f);
        var (strong, plain) = (Scene.SubCategory(1, 0.5f, 1, 2), Scene.SubCategory());
        var stats = new PartStats(10, 2, 0, 0);
        // The body is built bare and its six part fields are set directly, with no slots or
        // freezer; the strong subcategory goes to head, torso and right arm, and the plain one to
        // the three limbs that become zombies.
        var body = new GameObject("body").AddComponent<Body>();
        (body.head, body.torso, body.rArm) = (Scene.MakePart("h", Part.Head, category, strong, stats), Scene.MakePart("t", Part.Torso, category, strong, stats), Scene.MakePart("ra", Part.RightArm, category, strong, stats));
        (body.lArm, body.rLeg, body.lLeg) = (Scene.MakePart("la", Part.LeftArm, category, plain, stats), Scene.MakePart("rl", Part.RightLeg, category, plain, stats), Scene.MakePart("ll", Part.LeftLeg, category, plain, stats));
        body.rArm.SetDecay(30);
        foreach (var zombie in new[] { body.lArm, body.rLeg, body.lLeg }) { zombie.SetDecay(0); }

        var result = StatCalculation.CalculateBodyStats(body);

        // 60 base, less 3.5 (rotted) and 3 x 7 (zombies), plus 6 x 10 x 0.3 (category of six),
        // 3 x 10 x 0.5 (three of a subcategory) and 3 x 10 x 0.15 (three zombies).
        Assert.Equal(73f, result.strength, 3);
        Assert.Equal(14.6f, result.endurance, 3);
    }

    [Fact]
    public void GradeTesterGradesStatsCategoryAndSubcategoryOrZombies()
    {
        var log = Scene.New();
        var (human, beast) = (Scene.Category(), Scene.Category());
        var (brawny, brainy) = (Scene.SubCategory(), Scene.SubCategory());
        var parts = Scene.HumanParts(human, brawny, new PartStats(5, 5, 5, 5));
        // Only the head is moved to the other category and to the preferred subcategory, so it is
        // the one part that differs from the rest.
        parts[0].partInfo.category = beast;
        parts[0].partInfo.subCategory = brainy;
        var body = Scene.MakeBody(parts, b =>
        {
            EngineHost.SetField(b, "goalStats", new PartStats(50, -1, 20, 40));
            EngineHost.SetField(b, "preferedCategory", human);
            EngineHost.SetField(b, "preferedSubCategory", brainy);
        });

        // Each total is the sum of its three grades: 30 + 20 + 60 = 110 here, and 44 + 20 + 40 =
        // 104 after the zombies.
        Tick(body, "gradeTester");
        // Short by 20 strength and 10 precision, endurance skipped, intelligence over; 5 of 6
        // preferred category; 1 of 4 preferred subcategory.
        Assert.Contains("Stat Grade: 30\nCategory Grade: 20\nSub Category Grade: 60\nTotal Grade: 110", log.ToString().ReplaceLineEndings("\n"));

        // The last two parts go to 0 decay and become zombies; zombieTester is set directly, with
        // no frame run, before the grade tester ticks again.
        parts[4].SetDecay(0);
        parts[5].SetDecay(0);
        EngineHost.SetField(body, "zombieTester", true);
        Tick(body, "gradeTester");
        // Two zombies each lose 3.5 of every stat, and count 2 of 4 for the zombie preference.
        Assert.Contains("Stat Grade: 44\nCategory Grade: 20\nSub Category Grade: 40\nTotal Grade: 104", log.ToString().ReplaceLineEndings("\n"));
    }

    [Fact]
    public void RandomPartComesFromThePickings()
    {
        // Three distinct PartInfo assets make up the pickings; all sixty draws must come from
        // them, and between them the draws must hit all three.
        var infos = Enumerable.Range(0, 3).Select(_ => Scene.Asset<PartInfo>(_ => { })).ToList();
        var pickings = Scene.Asset<BodyPartsPickings>(p => p.availableParts = infos);
        var picked = Enumerable.Range(0, 60).Select(_ => pickings.getRandomPart()).ToList();
        Assert.All(picked, p => Assert.Contains(p, infos));
        // If each draw is uniform, the chance that one of the three never comes up in 60 draws is
        // at most 3 × (2/3)^60, about 8 × 10^-11.
        Assert.Equal(3, picked.Distinct().Count());
    }

    [Fact]
    public void PartInfoValidationDropsASubcategoryItsCategoryDoesNotAllow()
    {
        var (allowed, other) = (Scene.SubCategory(), Scene.SubCategory());
        var category = Scene.Category();
        category.allowedSubCategories.Add(allowed);
        var info = Scene.Asset<PartInfo>(i => (i.category, i.subCategory) = (category, allowed));

        // OnValidate keeps a subcategory that is in the category's allowed list.
        EngineHost.SendMessage(info, "OnValidate");
        Assert.Same(allowed, info.subCategory);
        info.subCategory = other;
        // It clears a subcategory that the category does not allow.
        EngineHost.SendMessage(info, "OnValidate");
        Assert.Null(info.subCategory);
        (info.category, info.subCategory) = (null, allowed);
        // With no category, even a subcategory that was allowed before is cleared.
        EngineHost.SendMessage(info, "OnValidate");
        Assert.Null(info.subCategory);
    }
}
