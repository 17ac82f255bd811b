/*
 * Helper members of CompressionMember, in two groups: change-notification handlers and geometry
 * helpers. Handlers attached to observable collections hook or unhook a PropertyChanged handler on
 * each added or removed item, then raise member-level notifications through NotifyPropertyChanged.
 * Some handlers also rebuild derived reinforcement first. The geometry helpers read the member's
 * dimensions and reinforcement to compute section area and inertia, panel weight, padded
 * reinforcement boxes and their overlap, default lift and dunnage positions, and split bar paths.
 * Items only get hooked when they arrive through an Add event, and a Reset never hooks or unhooks
 * anything.
 */
using Renledex.Analysis.SAC2.Results;
using Renledex.Core.BoundaryConditions;
using Renledex.Core.Connection;
using Renledex.Core.Entity;
using Renledex.Core.Geometry;
using Renledex.Core.Interfaces;
using Renledex.Core.Material;
using Renledex.Core.Reinforcement;
using Renledex.Core.Section;
using Renledex.Utilities;
using Renledex.Utilities.RangeValidation;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Renledex.Core.Members
{
    using Math = System.Math;
    public partial class CompressionMember : StaticEntity, IRenledexRead<CompressionMember>, IRenledexWrite
    {
        #region Methods

        private void mildMaterials_CollectionChanged(
            object sender,
            NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove change subscriptions; Reset returns without notifying, and other
            // actions such as Replace leave hooks unchanged. The foreach casts each item to Steel,
            // so an item of another type throws InvalidCastException.
            switch ( e.Action ) {
                case NotifyCollectionChangedAction.Reset:
                    return;
                case NotifyCollectionChangedAction.Add:
                    if ( e.NewItems != null ) {
                        foreach ( Steel item in e.NewItems ) {
                            // Collection membership changes raise nothing here; only later edits
                            // to a hooked item raise "MildMaterials".
                            item.PropertyChanged += mildMaterials_PropertyChanged;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if ( e.OldItems != null ) {
                        foreach ( Steel item in e.OldItems ) {
                            item.PropertyChanged -= mildMaterials_PropertyChanged;
                        }
                    }
                    break;
            }
        }

        private void mildMaterials_PropertyChanged(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e) {
            NotifyPropertyChanged( "MildMaterials" );
        }

        private void mildReinforcement_Entry(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e) {
            // The mild grid is rebuilt before notifying, so listeners see the regenerated
            // reinforcement.
            CreateMildReinforcement();
            NotifyPropertyChanged( "MildGridReinforcement" );
        }

        private double NominalArea() {
            // Width is PanelWidth * 12, the same factor PanelWeight labels as inches.
            double width = PanelWidth * 12;
            double thickness = Thickness;
            if ( NoOfWythes > 1 ) {
                // For multi-wythe panels, only the two concrete wythes count and the insulation is
                // excluded; for example, 3 + 3 in wythes over a 96 in width give 576.
                thickness = ExteriorWytheThickness + InteriorWytheThickness;
            }
            return width * thickness;
        }

        private double NominalMomentOfInertia() {
            double width = PanelWidth * 12;
            double thickness;
            double scale;

            // Solid Section
            thickness = Thickness;
            // A scale of zero is never used on the solid path; the solid result is plain w·t³/12.
            scale = 0.0;

            if ( NoOfWythes > 1 ) {
                // Sandwich Section
                thickness = ExteriorWytheThickness + InteriorWytheThickness + InsulationThickness;
                scale = InsulationThickness;

                // The gross rectangle's inertia minus the insulation void's, with the void moved
                // to the overall mid-depth by the parallel-axis term. For example, width 96 with
                // 3/2/3 in layers gives t = 8 and Iouter = 4096. The void is 64 with zero offset
                // because (8/2) − (3 + 1) = 0, so the result is 4032.
                double Iouter = ( (double)1 / 12 ) * width * Math.Pow( thickness , 3 );
                double Iinner = ( (double)1 / 12 ) * width * Math.Pow( scale , 3 )
                    + width * scale * Math.Pow( ( thickness / 2 ) - ( exteriorWytheThickness + InsulationThickness / 2 ) , 2 );
                return Iouter - Iinner;
            }
            return ( (double)1 / 12 ) * width * Math.Pow( thickness , 3 );
        }

        private void Output_PropertyChanged(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e) {
            // Forwards nested output changes with a prefix, so a change to "Moment" is raised as
            // "Output.Moment".
            NotifyPropertyChanged( string.Format( "Output.{0}" , e.PropertyName ) );
        }

        private bool OverlappingBoundingBox(
            Point3D box1Min ,
            Point3D box1Max ,
            Point3D box2Min ,
            Point3D box2Max) {
            // Axis-aligned test over indices 0–2 of Point3D. The comparisons are strict, so boxes
            // that only touch count as apart; with box1 X in [0,10] and box2 X in [10,20], 10 >=
            // 10 returns false.
            for ( int index = 0 ; index < 3 ; index++ ) {
                if ( box2Min[index] >= box1Max[index] ) {
                    return false;
                }
                if ( box2Max[index] <= box1Min[index] ) {
                    return false;
                }
            }
            return true;
        }

        private double PanelWeight() {
            double A = 0;
            double B = 0;
            // Each region's volume is its X span times Height * 12, multiplied by the area of the
            // polygon from its iEnd section only. The per-region volumes are summed before the
            // single unit-weight scaling.
            foreach ( Region<BaseSection> R in CompressionMemberMethods.BuildSections( this, TopInForm ) ) {
                B = ( R.End.X - R.Start.X ) * Height * 12;    // x-distance * height in inches
                A += R.iEnd.GetPolygon().Area() * B;           // (inch^2)*inch --> inch^3
            }
            // The summed cubic inches are scaled by ConcreteData.UnitWeight and divided by
            // 1728000.
            A *= ConcreteData.UnitWeight / 1728000;
            return A;
        }

        private void prestressMaterials_CollectionChanged(
            object sender,
            NotifyCollectionChangedEventArgs e) {
            // Same subscription pattern as the mild materials handler, applied to Prestress items;
            // Reset returns without notifying.
            switch ( e.Action ) {
                case NotifyCollectionChangedAction.Reset:
                    return;
                case NotifyCollectionChangedAction.Add:
                    if ( e.NewItems != null ) {
                        foreach ( Prestress item in e.NewItems ) {
                            item.PropertyChanged += prestressMaterials_PropertyChanged;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if ( e.OldItems != null ) {
                        foreach ( Prestress item in e.OldItems ) {
                            item.PropertyChanged -= prestressMaterials_PropertyChanged;
                        }
                    }
                    break;
            }
        }

        private void prestressMaterials_PropertyChanged(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e) {
            NotifyPropertyChanged( "PrestressMaterials" );
        }

        private void ReinforcementBoundingBox<T>(
            LinearLocatedReinforcement<T> reinforcement ,
            out Point3D boxMin ,
            out Point3D boxMax)
            where T : IInteroperable<T> , ICopy<T> {
            double xMin , yMin , zMin , xMax , yMax , zMax;

            // With an empty Centroids sequence, Min throws InvalidOperationException.
            xMin = reinforcement.Centroids.Min( w => w.X );
            yMin = reinforcement.Centroids.Min( w => w.Y );
            zMin = reinforcement.Centroids.Min( w => w.Z );
            xMax = reinforcement.Centroids.Max( w => w.X );
            yMax = reinforcement.Centroids.Max( w => w.Y );
            zMax = reinforcement.Centroids.Max( w => w.Z );
            // Despite its name, diameter holds half the bar or strand diameter.
            double diameter = 0;
            if ( reinforcement.Reinforcement is BasePrestressedReinforcement ) {
                diameter = ( reinforcement.Reinforcement as BasePrestressedReinforcement ).NominalStrandDiameter / 2;
            } else {
                // Reinforcement that is neither prestressed nor mild makes the as-cast null, and
                // reading Diameter throws.
                diameter = ( reinforcement.Reinforcement as BaseMildReinforcement ).Diameter / 2;
            }
            // Only Y and Z are padded by the radius; X stays at the extreme centroid positions.
            yMin -= diameter;
            yMax += diameter;
            zMin -= diameter;
            zMax += diameter;
            boxMin = new Point3D( xMin , yMin , zMin );
            boxMax = new Point3D( xMax , yMax , zMax );
        }

        private void Restraint_PropertyChanged(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e) {
            NotifyPropertyChanged( "Restraints" );
        }

        private void Restraints_CollectionChanged(
            object sender,
            NotifyCollectionChangedEventArgs e) {
            // Unlike the other collection handlers, this one does not switch on Action. It
            // processes whatever NewItems and OldItems carry, so Replace both hooks and unhooks,
            // and "Restraints" is raised for every action.
            if ( e.NewItems != null ) {
                foreach ( Restraint item in e.NewItems ) {
                    item.PropertyChanged += Restraint_PropertyChanged;
                }
            }

            if ( e.OldItems != null ) {
                foreach ( Restraint item in e.OldItems ) {
                    item.PropertyChanged -= Restraint_PropertyChanged;
                }
            }

            NotifyPropertyChanged( "Restraints" );
        }

        private void reveals_CollectionChanged(
            object sender,
            NotifyCollectionChangedEventArgs e) {
            // Subscriptions change only on Add and Remove, but "Reveals" is raised after every
            // action, Reset included.
            switch ( e.Action ) {
                case NotifyCollectionChangedAction.Reset:
                    break;
                case NotifyCollectionChangedAction.Add:
                    if ( e.NewItems != null ) {
                        foreach ( MemberReveals item in e.NewItems ) {
                            item.PropertyChanged += reveals_PropertyChanged;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if ( e.OldItems != null ) {
                        foreach ( MemberReveals item in e.OldItems ) {
                            item.PropertyChanged -= reveals_PropertyChanged;
                        }
                    }
                    break;
            }
            NotifyPropertyChanged( "Reveals" );
        }

        private void reveals_PropertyChanged(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e) {
            NotifyPropertyChanged( "Reveals" );
        }

        private void Segment_PropertyChanged(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e) {
            // Nested segment changes are forwarded as "Segment.<name>".
            NotifyPropertyChanged( string.Format( "Segment.{0}" , e.PropertyName ) );
        }

        private void ServiceCombinations_PropertyChanged(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e) {
            NotifyPropertyChanged( "ServiceCombinations" );
        }

        private void SetLiftersToDefaultLocations() {
            // Null DunnagePoints only skips the dunnage step; lift points are still set
            // afterwards.
            if ( DunnagePoints != null ) {
                int M = NoOfDunnagePoints;
                // Any count other than 2 takes the four-point layout. Positions are in inches
                // along Height * 12 and mirrored about the midpoint; for example, with Height 20
                // and a two-point default of 0.2, the points land at 48 and 192.
                switch ( M ) {
                    case 2:
                        // A list shorter than the layout needs is left untouched, and entries past
                        // the fourth are never changed.
                        if ( DunnagePoints.Count >= 2 ) {
                            DunnagePoints[0].Value = Math.Round( Height * 12 * TwoPointPickDefault );
                            DunnagePoints[1].Value = Math.Round( Height * 12 * ( 1 - TwoPointPickDefault ) );
                        }
                        break;

                    default:
                        if ( DunnagePoints.Count >= 4 ) {
                            DunnagePoints[0].Value = Math.Round( Height * 12 * FourPointPickDefaultA );
                            DunnagePoints[1].Value = Math.Round( Height * 12 * FourPointPickDefaultB );
                            DunnagePoints[2].Value = Math.Round( Height * 12 * ( 1 - FourPointPickDefaultB ) );
                            DunnagePoints[3].Value = Math.Round( Height * 12 * ( 1 - FourPointPickDefaultA ) );
                        }
                        break;
                }
            }

            if ( LiftPoints == null ) {
                return;
            }
            // Lift loops use the same two- and four-point fractions as the dunnage points.
            switch ( NoOfLiftLoops ) {
                case 2:
                    if ( LiftPoints.Count >= 2 ) {
                        LiftPoints[0].Value = Math.Round( Height * 12 * TwoPointPickDefault );
                        LiftPoints[1].Value = Math.Round( Height * 12 * ( 1 - TwoPointPickDefault ) );
                    }
                    break;

                default:
                    if ( LiftPoints.Count >= 4 ) {
                        LiftPoints[0].Value = Math.Round( Height * 12 * FourPointPickDefaultA );
                        LiftPoints[1].Value = Math.Round( Height * 12 * FourPointPickDefaultB );
                        LiftPoints[2].Value = Math.Round( Height * 12 * ( 1 - FourPointPickDefaultB ) );
                        LiftPoints[3].Value = Math.Round( Height * 12 * ( 1 - FourPointPickDefaultA ) );
                    }
                    break;
            }
        }

        private void SplitBarPath(
            out List<Point3D> path1 ,
            out List<Point3D> path2 ,
            List<Point3D> basePath ,
            double x1 ,
            double x2) {
            // Y and Z of the new cut endpoints come from the first base point, so an empty
            // basePath throws here.
            double y = basePath[0].Y, z = basePath[0].Z;
            path1 = new List<Point3D>();
            foreach ( Point3D P in basePath ) {
                // path1 keeps points at or before x1 and ends at x1, and path2 starts at x2 with
                // points at or beyond it. Base points strictly between x1 and x2 are dropped. For
                // example, X = 0, 50, 100 with x1 = 40 and x2 = 60 gives {0, 40} and {60, 100}.
                if ( P.X <= x1 ) {
                    path1.AddUnique( P.Copy() );
                }
            }
            path1.AddUnique( new Point3D( x1 , y , z ) );
            path2 = new List<Point3D>();
            // Add rather than AddUnique puts the cut point first in path2 before any base points.
            path2.Add( new Point3D( x2 , y , z ) );
            foreach ( Point3D P in basePath ) {
                if ( P.X >= x2 ) {
                    path2.AddUnique( P.Copy() );
                }
            }
        }

        private void strandGridReinforcement_CollectionChanged(
            object sender,
            NotifyCollectionChangedEventArgs e) {
            // After the subscription switch, the strand reinforcement is always rebuilt and
            // "StrandGridReinforcement" raised, including on Reset.
            switch ( e.Action ) {
                case NotifyCollectionChangedAction.Reset:
                    break;
                case NotifyCollectionChangedAction.Add:
                    if ( e.NewItems != null ) {
                        foreach ( StrandReinforcement item in e.NewItems ) {
                            item.PropertyChanged += strandReinforcement_Entry;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if ( e.OldItems != null ) {
                        foreach ( StrandReinforcement item in e.OldItems ) {
                            item.PropertyChanged -= strandReinforcement_Entry;
                        }
                    }
                    break;
            }
            CreateStrandReinforcement();
            NotifyPropertyChanged( "StrandGridReinforcement" );
        }

        private void strandReinforcement_Entry(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e) {
            // Item edits reuse the collection handler with a Reset action. That changes no
            // subscriptions but still triggers the strand rebuild and notification.
            strandGridReinforcement_CollectionChanged( sender , new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Reset ) );
        }

        private void StrengthCombinations_PropertyChanged(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e) {
            // Any change on the strength combinations is raised as a single "StrengthCombinations"
            // notification.
            NotifyPropertyChanged( "StrengthCombinations" );
        }
        #endregion Methods
    }
}
