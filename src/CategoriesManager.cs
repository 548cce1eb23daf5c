/*
 * Holds the three category icons shown above the board: left (0), current (1) and right (2).
 * InitialSetup fills them and sets which side comes next. Each UpdateCategories call moves that
 * side's category into the middle and sends the old middle controller to the same side with a new
 * category. It then flips the next side between 0 and 2 and switches its arrow. Static helpers
 * read the current, next and right indices and draw random category indices from CategoriesStore.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CategoriesManager : MonoBehaviour
{
    public static CategoriesManager Instance;

    public string[] CategoryNames;
    public Sprite[] CategorySprites, CategorySpritesTransparent;
    public Transform CategoryPrefab;

    private CategoryController[] categories;

    private static System.Random rng = new System.Random();

    private int nextSide;
    public GameObject[] Arrows;
    
    private void Awake()
    {
        Instance = this;
        categories = new CategoryController[3];
        Transform parent = transform;
        for (int i = 0; i < 3; i++)
        {
            // The three instances are placed at x = -1.2, 0 and 1.2, the same spots
            // CategoryController uses. They start at scale zero and stay invisible until Init
            // gives them a scale.
            var add = Instantiate(CategoryPrefab, new Vector2(1.2f * (i - 1), 4.6f), Quaternion.identity, parent);
            add.localScale = Vector3.zero;
            categories[i] = add.GetComponent<CategoryController>();
        }
    }

    public void InitialSetup(int[] categoriesData, int side)
    {
        // The two side icons are drawn at 0.75 scale and the middle one at full size.
        categories[0].Init(categoriesData[0], 0.75f);
        categories[1].Init(categoriesData[1]);
        categories[2].Init(categoriesData[2], 0.75f);

        nextSide = side;
        // The side is 0 or 2, so side / 2 picks arrow 0 or 1.
        Arrows[nextSide / 2].SetActive(true);
    }

    public void UpdateCategories(int newCategoryIndex)
    {
        // The old middle controller shrinks and reappears on nextSide with the new category. The
        // array entries are then swapped so index 1 holds the former side controller, which moves
        // to the middle. For example, nextSide 0 becomes 2, so the sides alternate left, right,
        // left.
        StartCoroutine(categories[1].StartMoveSide(newCategoryIndex, nextSide));

        var temp = categories[1];
        categories[1] = categories[nextSide];
        categories[nextSide] = temp;
        StartCoroutine(categories[1].StartMoveMid());

        Arrows[nextSide / 2].SetActive(false);
        nextSide = 2 - nextSide;
        Arrows[nextSide / 2].SetActive(true);
    }

    public void CategoryBonusUsed(int playerIndex, int categoryIndex)
    {
        // Player 0 changes the left icon (index 0) and player 1 the right icon (index 2).
        categories[playerIndex * 2].BoosterCategoryChange(categoryIndex);
    }

    public static int CurrentCategoryIndex()
    {
        return Instance.categories[1].Index;
    }

    public static int NextCategoryIndex()
    {
        return Instance.categories[Instance.nextSide].Index;
    }

    public static int RandomCategoryIndex()
    {
        return RandomCategoryIndexes(1, false)[0];
    }

    public static int[] RandomCategoryIndexes(int amount, bool unique)
    {
        int[] indexes = new int[amount];
        // Store ids are treated as 1-based and returned 0-based. When unique is false, the same
        // index may repeat. When unique is true, amount must not exceed the number of ids, or
        // indexing the emptied list throws.
        List<int> allIds = new List<int>(CategoriesStore.GetAllIds());

        for (int i = 0; i < amount; i++)
        {
            int randomIndex = rng.Next(0, allIds.Count);
            indexes[i] = allIds[randomIndex] - 1;

            if (unique)
            {
                allIds.RemoveAt(randomIndex);
            }
        }

        return indexes;
    }

    public static Sprite CategorySprite(int idx)
    {
        return Instance.CategorySprites[idx];
    }

    public static int RightCategoryIndex()
    {
        return Instance.categories[2].Index;
    }
}
