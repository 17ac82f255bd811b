/*
 * Serializes a compression member into a RenledexWriter stream, using a shared dictionary that
 * maps each object already written to an integer id, so a repeated instance can be stored as a
 * back-reference instead of in full. The record is written as the type name and assembly version,
 * then the base entity's part, then the scalar settings, then single child objects through the
 * writer's generic Write, and finally each list as a count followed by its elements. The same
 * dictionary and checkReferences flag are handed to every child write, so ids are numbered in the
 * order objects are first reached. With checkReferences false, this method registers nothing and
 * writes every list in full, and the children receive the same false flag.
 */
using System;
using System.Collections.Generic;
using Renledex.Core.BoundaryConditions;
using Renledex.Core.Entity;
using Renledex.Core.Force;
using Renledex.Core.Interfaces;
using Renledex.Core.Material;
using Renledex.Core.Reinforcement;
using Renledex.Core.Voids;
using Renledex.Utilities;

namespace Renledex.Core.Members
{    
    public partial class CompressionMember : StaticEntity, IRenledexRead<CompressionMember>, IRenledexWrite
    {
        #region Write To/ Read From File
        /// <summary>
        /// Writes the object to file.
        /// </summary>
        /// <param name="writer">The RenledexWriter object.</param>
        /// <param name="references">The dictionary of object references written to file.</param>
        /// <param name="checkReferences">Denotes should the writer search to see if the object being written has
        /// already been writen to file. If true, will mutate collection. Used for child objects.</param>
        public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            // The condition is true when reference checking is off or when this instance has no id
            // yet. Only an instance that is already registered while checking is on falls to the
            // final else, which writes just its stored id. So, with checking on, a first
            // occurrence writes a new id followed by the full contents, and a repeat writes only
            // the existing id.
            if ((references.ContainsKey(this) && checkReferences) == false)
            {
                if (checkReferences)
                {
                    // Ids are the dictionary's size before insertion, so they run 0, 1, 2 in
                    // first-seen order. For example, with five entries already stored this member
                    // gets id 5 and the dictionary grows to six. The member is registered before
                    // any child is written, so any lookup made during the child writes below
                    // already finds it.
                    int referenceId = references.Count;
                    references.Add(this, referenceId);

                    // With checking on, the id is the first value of the record, ahead of the type
                    // name. With checking off, the record starts directly with the type name.
                    writer.Write(referenceId);
                }

                // typeof uses the static class rather than GetType(), so an instance of a derived
                // class would still be recorded under this class's name.
                Type type = typeof(CompressionMember);
                writer.Write(type.FullName); // determines the class to load
                // The assembly version is stored as text right after the type name, so the record
                // carries both before any member data.
                writer.Write(type.Assembly.GetName().Version.ToString());
                // Passing false keeps the base part from being registered as a separate object.
                // The base state belongs to this same record, which is already identified by the
                // id written above, or by none when checking is off.
                base.WriteFile(ref writer, ref references, false);
                // The scalar settings follow in a fixed order, and only the value is passed to the
                // writer. Position in the stream is therefore the only thing tying each value to
                // its field, so inserting, removing or reordering any of these lines shifts the
                // meaning of every value after it.
                writer.Write(_AdditionalDeadLoadEccentricity);

                writer.Write(_AdditionalDeadLoadEnd);
                writer.Write(_AdditionalDeadLoadMagnitude);
                writer.Write(_AdditionalDeadLoadStart);
                writer.Write(_CompositeDeflection);

                writer.Write(_CompositeService);
                writer.Write(_CompositeUtimate);
                writer.Write(_CompressionStressLimitFinal);
                writer.Write(_CompressionStressLimitInitial);

                writer.Write(_DebondingLengthMultiplier);
                writer.Write(_DefaultLiftLocations);
                writer.Write(_DevelopmentLengthMultiplier);
                writer.Write(_ErectionEdgeLifter);

                writer.Write(_ExternalSurcharge);
                writer.Write(_FourPointPickDefaultA);
                writer.Write(_FourPointPickDefaultB);
                writer.Write(_HasSolidZonesAtInserts);

                writer.Write(_Humidity);
                writer.Write(_InsertEdgeCover);
                writer.Write(_InsertSolidHeight);
                writer.Write(_InsertSolidWidth);

                writer.Write(_InternalFF);
                writer.Write(_InternalSurcharge);
                writer.Write(_LoadMultiplierErection);
                writer.Write(_LoadMultiplierStripping);

                writer.Write(_LoadMultiplierTransportation);
                // Values cast to int are stored as their numeric value. Changing the numbers these
                // members convert to would change what records already written mean. The same
                // holds for every other (int) cast in this list.
                writer.Write((int)_LossCalculation);
                writer.Write(_ManualFinalLosses);
                writer.Write(_ManualInitialLosses);

                writer.Write(_MaxSlingAngle);
                writer.Write(_MinLiftingAngle);
                writer.Write(_SoilWeight);
                writer.Write((int)_StructuralWythe);

                writer.Write(_TensionStressLimitFinal);
                writer.Write(_TensionStressLimitInitial);
                writer.Write(_TwoPointPickDefault);
                writer.Write(allowableConcCompressFinal);

                writer.Write(allowableConcCompressRelease);
                writer.Write(bottomEndBlock);
                writer.Write(coeffLateralEarthPressure);
                writer.Write(crackedSectionAnalysis);

                writer.Write(dunnageImpactFactor);
                writer.Write((int)exteriorFaceSide);
                writer.Write(exteriorWytheThickness);
                writer.Write(externalGrade);

                writer.Write((int)foundationConnection);
                writer.Write(height);
                writer.Write(insulationThickness);
                writer.Write(interiorWytheThickness);

                writer.Write(modulusRuptureMultiplier);
                writer.Write(noOfDunnagePoints);
                writer.Write(noOfLiftLoops);
                writer.Write(noOfWythes);

                writer.Write(panelWidth);
                writer.Write(prestressRelHum);
                writer.Write((int)spec);
                writer.Write((int)stripTypeOfLifting);

                writer.Write(tempExterior);
                writer.Write(tempInterior);
                writer.Write(thickness);
                writer.Write(topEndBlock);

                writer.Write((int)TopInForm);
                writer.Write((int)_AnalysisPoints);
                writer.Write(_IsPrestressed);
                writer.Write(_InitialBow);


                // Single child objects go through the generic writer overload along with the
                // shared dictionary and the caller's checkReferences, so the writer can apply the
                // same id scheme to them. They are passed by ref, which lets that overload assign
                // to these fields.
                writer.Write<Material.Concrete>(ref _ConcreteData, ref references, checkReferences);
                writer.Write<Material.Prestress>(ref _PrestressData, ref references, checkReferences);
                writer.Write<StructuralSegment>(ref _Segment, ref references, checkReferences);
                writer.Write<Steel>(ref _SteelMesh, ref references, checkReferences);
                writer.Write<Steel>(ref _SteelMild, ref references, checkReferences);

                writer.Write<ACI318_14>(ref compliance, ref references, checkReferences);
                writer.Write<LoadCombinationCollection>(ref strengthCombinations, ref references, checkReferences);
                writer.Write<LoadCombinationCollection>(ref serviceCombinations, ref references, checkReferences);
                writer.Write<PointLoad>(ref pl, ref references, checkReferences);


                // Each list repeats the member-level scheme on the list instance itself. With
                // checking on, a list already in the dictionary is written as its id alone;
                // otherwise it gets the next id, followed by its count and its elements. The id
                // equals the dictionary size at this point, so it depends on how many entries the
                // child writes above added. ContainsKey runs before the flag is tested, and
                // Dictionary.ContainsKey throws on a null key, so the list must not be null even
                // when checking is off.
                if ((references.ContainsKey(additionalSectionsAbove) && checkReferences) == false)
                {
                    if (checkReferences)
                    {
                        int referenceId = references.Count;
                        references.Add(additionalSectionsAbove, referenceId);

                        writer.Write(referenceId);
                    }

                    // The element count comes before the elements, so the number of entries that
                    // follow is known up front. An empty list writes 0 and nothing more.
                    writer.Write(additionalSectionsAbove.Count);
                    foreach (var item in additionalSectionsAbove)
                    {
                        // A foreach iteration variable cannot be passed by ref, so each element is
                        // first copied to a local. Anything the writer assigns to entry does not
                        // change the list.
                        var entry = item;
                        writer.Write<StructuralSegment>(ref entry, ref references, checkReferences);
                    }
                }
                else writer.Write(references[additionalSectionsAbove]);
                
                // Concentrated load entities use the same block. The order of the blocks from here
                // to the end is part of the format, just as the scalar order above is.
                if ((references.ContainsKey(concLoadEntities) && checkReferences) == false)
                {
                    if (checkReferences)
                    {
                        int referenceId = references.Count;
                        references.Add(concLoadEntities, referenceId);

                        writer.Write(referenceId);
                    }

                    writer.Write(concLoadEntities.Count);
                    foreach (var item in concLoadEntities)
                    {
                        var entry = item;
                        writer.Write<ConcentratedLoadEntity>(ref entry, ref references, checkReferences);
                    }
                }
                else writer.Write(references[concLoadEntities]);
                
                // Because entry is passed by ref to Write<WindLoadEntity>, the element type of
                // distLoadEntities must be exactly WindLoadEntity for this call to compile.
                if ((references.ContainsKey(distLoadEntities) && checkReferences) == false)
                {
                    if (checkReferences)
                    {
                        int referenceId = references.Count;
                        references.Add(distLoadEntities, referenceId);

                        writer.Write(referenceId);
                    }

                    writer.Write(distLoadEntities.Count);
                    foreach (var item in distLoadEntities)
                    {
                        var entry = item;
                        writer.Write<WindLoadEntity>(ref entry, ref references, checkReferences);
                    }
                }
                else writer.Write(references[distLoadEntities]);
                
                // Both dunnagePoints and, further down, liftPoints hold BindableDouble elements.
                // Each element goes through the generic overload with the dictionary instead of
                // being written as a bare number.
                if ((references.ContainsKey(dunnagePoints) && checkReferences) == false)
                {
                    if (checkReferences)
                    {
                        int referenceId = references.Count;
                        references.Add(dunnagePoints, referenceId);

                        writer.Write(referenceId);
                    }

                    writer.Write(dunnagePoints.Count);
                    foreach (var item in dunnagePoints)
                    {
                        var entry = item;
                        writer.Write<BindableDouble>(ref entry, ref references, checkReferences);
                    }
                }
                else writer.Write(references[dunnagePoints]);
                
                // Holes, legs and the lists after them repeat the block unchanged except for the
                // list and its element type. Each list gets its own id whenever it is a new
                // dictionary key.
                if ((references.ContainsKey(holes) && checkReferences) == false)
                {
                    if (checkReferences)
                    {
                        int referenceId = references.Count;
                        references.Add(holes, referenceId);

                        writer.Write(referenceId);
                    }

                    writer.Write(holes.Count);
                    foreach (var item in holes)
                    {
                        var entry = item;
                        writer.Write<MemberHoles>(ref entry, ref references, checkReferences);
                    }
                }
                else writer.Write(references[holes]);
                
                if ((references.ContainsKey(legs) && checkReferences) == false)
                {
                    if (checkReferences)
                    {
                        int referenceId = references.Count;
                        references.Add(legs, referenceId);

                        writer.Write(referenceId);
                    }

                    writer.Write(legs.Count);
                    foreach (var item in legs)
                    {
                        var entry = item;
                        writer.Write<MemberLegs>(ref entry, ref references, checkReferences);
                    }
                }
                else writer.Write(references[legs]);
                
                // Lift points come after legs and before the reinforcement lists. Moving this
                // block would misplace every block that follows it.
                if ((references.ContainsKey(liftPoints) && checkReferences) == false)
                {
                    if (checkReferences)
                    {
                        int referenceId = references.Count;
                        references.Add(liftPoints, referenceId);

                        writer.Write(referenceId);
                    }

                    writer.Write(liftPoints.Count);
                    foreach (var item in liftPoints)
                    {
                        var entry = item;
                        writer.Write<BindableDouble>(ref entry, ref references, checkReferences);
                    }
                }
                else writer.Write(references[liftPoints]);
                
                // meshGridReinforcement and mildGridReinforcement are separate blocks with their
                // own ids and counts, written mesh first and then mild.
                if ((references.ContainsKey(meshGridReinforcement) && checkReferences) == false)
                {
                    if (checkReferences)
                    {
                        int referenceId = references.Count;
                        references.Add(meshGridReinforcement, referenceId);

                        writer.Write(referenceId);
                    }

                    writer.Write(meshGridReinforcement.Count);
                    foreach (var item in meshGridReinforcement)
                    {
                        var entry = item;
                        writer.Write<MeshSheetReinforcement>(ref entry, ref references, checkReferences);
                    }
                }
                else writer.Write(references[meshGridReinforcement]);
                
                if ((references.ContainsKey(mildGridReinforcement) && checkReferences) == false)
                {
                    if (checkReferences)
                    {
                        int referenceId = references.Count;
                        references.Add(mildGridReinforcement, referenceId);

                        writer.Write(referenceId);
                    }

                    writer.Write(mildGridReinforcement.Count);
                    foreach (var item in mildGridReinforcement)
                    {
                        var entry = item;
                        writer.Write<MildRebarReinforcement>(ref entry, ref references, checkReferences);
                    }
                }
                else writer.Write(references[mildGridReinforcement]);
                
                // The single Steel and Prestress objects were written earlier in this method. Any
                // ids they took therefore come before the ids of mildMaterials and
                // prestressMaterials.
                if ((references.ContainsKey(mildMaterials) && checkReferences) == false)
                {
                    if (checkReferences)
                    {
                        int referenceId = references.Count;
                        references.Add(mildMaterials, referenceId);

                        writer.Write(referenceId);
                    }

                    writer.Write(mildMaterials.Count);
                    foreach (var item in mildMaterials)
                    {
                        var entry = item;
                        writer.Write<Steel>(ref entry, ref references, checkReferences);
                    }
                }
                else writer.Write(references[mildMaterials]);
                
                if ((references.ContainsKey(prestressMaterials) && checkReferences) == false)
                {
                    if (checkReferences)
                    {
                        int referenceId = references.Count;
                        references.Add(prestressMaterials, referenceId);

                        writer.Write(referenceId);
                    }

                    writer.Write(prestressMaterials.Count);
                    foreach (var item in prestressMaterials)
                    {
                        var entry = item;
                        writer.Write<Prestress>(ref entry, ref references, checkReferences);
                    }
                }
                else writer.Write(references[prestressMaterials]);
                
                // Restraints and reveals follow the materials. Each element is copied to a local
                // and passed with the same dictionary and flag as the parent member.
                if ((references.ContainsKey(restraints) && checkReferences) == false)
                {
                    if (checkReferences)
                    {
                        int referenceId = references.Count;
                        references.Add(restraints, referenceId);

                        writer.Write(referenceId);
                    }

                    writer.Write(restraints.Count);
                    foreach (var item in restraints)
                    {
                        var entry = item;
                        writer.Write<Restraint>(ref entry, ref references, checkReferences);
                    }
                }
                else writer.Write(references[restraints]);
                
                if ((references.ContainsKey(reveals) && checkReferences) == false)
                {
                    if (checkReferences)
                    {
                        int referenceId = references.Count;
                        references.Add(reveals, referenceId);

                        writer.Write(referenceId);
                    }

                    writer.Write(reveals.Count);
                    foreach (var item in reveals)
                    {
                        var entry = item;
                        writer.Write<MemberReveals>(ref entry, ref references, checkReferences);
                    }
                }
                else writer.Write(references[reveals]);
                
                // strandGridExtWytheReinforcement, strandGridIntWytheReinforcement and
                // strandGridReinforcement are three separate blocks written in this fixed order,
                // all with StrandReinforcement elements. Even identical contents would be written
                // once per distinct list key.
                if ((references.ContainsKey(strandGridExtWytheReinforcement) && checkReferences) == false)
                {
                    if (checkReferences)
                    {
                        int referenceId = references.Count;
                        references.Add(strandGridExtWytheReinforcement, referenceId);

                        writer.Write(referenceId);
                    }

                    writer.Write(strandGridExtWytheReinforcement.Count);
                    foreach (var item in strandGridExtWytheReinforcement)
                    {
                        var entry = item;
                        writer.Write<StrandReinforcement>(ref entry, ref references, checkReferences);
                    }
                }
                else writer.Write(references[strandGridExtWytheReinforcement]);
                
                if ((references.ContainsKey(strandGridIntWytheReinforcement) && checkReferences) == false)
                {
                    if (checkReferences)
                    {
                        int referenceId = references.Count;
                        references.Add(strandGridIntWytheReinforcement, referenceId);

                        writer.Write(referenceId);
                    }

                    writer.Write(strandGridIntWytheReinforcement.Count);
                    foreach (var item in strandGridIntWytheReinforcement)
                    {
                        var entry = item;
                        writer.Write<StrandReinforcement>(ref entry, ref references, checkReferences);
                    }
                }
                else writer.Write(references[strandGridIntWytheReinforcement]);
                
                if ((references.ContainsKey(strandGridReinforcement) && checkReferences) == false)
                {
                    if (checkReferences)
                    {
                        int referenceId = references.Count;
                        references.Add(strandGridReinforcement, referenceId);

                        writer.Write(referenceId);
                    }

                    writer.Write(strandGridReinforcement.Count);
                    foreach (var item in strandGridReinforcement)
                    {
                        var entry = item;
                        writer.Write<StrandReinforcement>(ref entry, ref references, checkReferences);
                    }
                }
                else writer.Write(references[strandGridReinforcement]);
                
                // voidDesignations and voidLocations are the last two blocks. Designations come
                // first and locations second.
                if ((references.ContainsKey(voidDesignations) && checkReferences) == false)
                {
                    if (checkReferences)
                    {
                        int referenceId = references.Count;
                        references.Add(voidDesignations, referenceId);

                        writer.Write(referenceId);
                    }

                    writer.Write(voidDesignations.Count);
                    foreach (var item in voidDesignations)
                    {
                        var entry = item;
                        writer.Write<VoidDesignation>(ref entry, ref references, checkReferences);
                    }
                }
                else writer.Write(references[voidDesignations]);
                
                if ((references.ContainsKey(voidLocations) && checkReferences) == false)
                {
                    if (checkReferences)
                    {
                        int referenceId = references.Count;
                        references.Add(voidLocations, referenceId);

                        writer.Write(referenceId);
                    }

                    // With checking on, by the end of this block the dictionary has gained one
                    // entry for the member and one for each list met for the first time, plus
                    // whatever the child writes added.
                    writer.Write(voidLocations.Count);
                    foreach (var item in voidLocations)
                    {
                        var entry = item;
                        writer.Write<VoidLocation>(ref entry, ref references, checkReferences);
                    }
                }
                else writer.Write(references[voidLocations]);
            }
            else writer.Write(references[this]);
        }
        #endregion
    }
}
